/*
 * Saves and restores a scorekeeping game in isolated storage, and handles ball and strike counting
 * on the main page. SaveState writes each snapshot to the next numbered GameState file, plus score
 * sheets, and then records the current and highest snapshot numbers in Savenumber.bin. LoadState
 * reads those numbers back, or uses the in-memory saveNumber, and rebuilds both teams, the score
 * labels, the count and the runners in the same field order. Team files and the options file use
 * smaller binary layouts of their own. The ball and strike handlers update the count, open
 * confirmation pop-ups at four balls or three strikes, and save after every change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ScoreHelper
{
    public partial class MainPage 
    {
        #region Persistence Functions

        // **********************************************************************************
        public void LoadState(bool bLoadSaveNumber = true)
        {           
            // The whole load sits in one try block, so a read failure partway through shows a
            // message and keeps whatever had already been applied. Only when no teams exist does
            // the catch build a fresh game.
            try
            {
                // When false, the in-memory saveNumber is used as it stands, so a caller can point
                // saveNumber at another snapshot and reload it without reading Savenumber.bin.
                if (bLoadSaveNumber)
                {
                    // Savenumber.bin holds two Int32 values, the current number and then the
                    // highest, in the order SaveState writes them.
                    if (storageObject.FileExists("Savenumber.bin"))
                    {
                        using (IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream("Savenumber.bin", FileMode.Open, storageObject))
                        {
                            BinaryReader reader = new BinaryReader(fileStream);

                            saveNumber = reader.ReadInt32();
                            highestSaveNumber = reader.ReadInt32();
                            reader.Close();
                        }
                    }
                    else
                    {
                        // No counter file means nothing was saved yet, so a new game starts. The
                        // early return skips the unsaved-flag reset and the button updates at the
                        // end of this method.
                        this.bTeamsExist = false;

                        NewGame();
                        return;
                    }
                }

                // Sheet files share the snapshot number with the game state file. For example,
                // saveNumber 4 loads homeScore4.bin, awayScore4.bin and GameState4.bin.
                homeScoreSheet.Load("homeScore" + saveNumber.ToString() + ".bin");
                awayScoreSheet.Load("awayScore" + saveNumber.ToString() + ".bin");
                
                if (storageObject.FileExists("GameState" + saveNumber.ToString() + ".bin"))
                {
                    using (IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream("GameState" + saveNumber.ToString() + ".bin", FileMode.Open, storageObject))
                    {
                        BinaryReader reader = new BinaryReader(fileStream);

                        string temp;                                                
                        int i;

                        // Sanity check - clear out the field, and clear out the flags that refer to the play.
                        int numChildren = BallField.Children.Count;
                        // The count is taken before the loop because each removal shrinks
                        // Children. Index 0 is removed every time, so exactly the children present
                        // at the start are cleared.
                        for (i = 0; i < numChildren; i++)
                        {
                            UIPlayer toRemove = (UIPlayer)BallField.Children[0];
                            BallField.Children.Remove(toRemove);
                        }

                        ResultingPlay.Text = "";
                        PlaySummary.Text = "";
                        currentPlayText = "";

                        // These flags are read by OkToEnableAcceptButton, so clearing them keeps a
                        // half-entered play from before the load from blocking the Accept button.
                        bFieldersChoice = false;
                        bBallInPlay = false;
                        bUserChoseBallInPlay = false;

                        // Fresh Team objects replace the old ones. The reads that follow must
                        // match SaveState field for field: name, color text, roster size, roster
                        // pairs, then current batter, first for the away team and then for the
                        // home team.
                        AwayTeam = new Team();
                        HomeTeam = new Team();

                        temp = reader.ReadString();
                        AwayTeam.teamName = temp;
                        AwayTeamUI.Text = temp;

                        temp = reader.ReadString();
                        // The color is stored as text such as "#FF102030" and parsed back into a
                        // brush. The team label's text color is then chosen to contrast with it.
                        AwayTeam.teamColor = TranslateColorString(temp);
                        AwayBackground.Fill = AwayTeam.teamColor;
                        AwayTeamUI.Foreground = ContrastColor(AwayTeam.teamColor);

                        // The roster size sets how many jersey-and-name pairs follow. For example,
                        // 12 means twelve Int32-plus-string pairs before currentBatter.
                        AwayTeam.rosterSize = reader.ReadInt32();
                        for (i = 0; i < AwayTeam.rosterSize; i++)
                        {
                            AwayTeam.Roster[i] = new RosterPlayer();

                            AwayTeam.Roster[i].jerseyNumber = reader.ReadInt32();
                            AwayTeam.Roster[i].playerName = reader.ReadString();                            
                        }

                        AwayTeam.currentBatter = reader.ReadInt32();

                        temp = reader.ReadString();
                        HomeTeam.teamName = temp;
                        HomeTeamUI.Text = temp;

                        temp = reader.ReadString();
                        HomeTeam.teamColor = TranslateColorString(temp);
                        HomeBackground.Fill = HomeTeam.teamColor;
                        HomeTeamUI.Foreground = ContrastColor(HomeTeam.teamColor);

                        HomeTeam.rosterSize = reader.ReadInt32();
                        for (i = 0; i < HomeTeam.rosterSize; i++)
                        {
                            HomeTeam.Roster[i] = new RosterPlayer();

                            HomeTeam.Roster[i].jerseyNumber = reader.ReadInt32();
                            HomeTeam.Roster[i].playerName = reader.ReadString();                            
                        }

                        HomeTeam.currentBatter = reader.ReadInt32();

                        // Scores, inning and outs are stored as the label strings themselves, so
                        // each label gets back the exact text it showed when the snapshot was
                        // saved. Home is read before away, as written.
                        HomeScoreUI.Text = reader.ReadString();
                        AwayScoreUI.Text = reader.ReadString();
                        
                        // The flag is set only after both teams and both scores have been read. A
                        // failure earlier leaves it unchanged, and the catch uses it to decide
                        // whether to rebuild the teams.
                        this.bTeamsExist = true;

                        InningUI.Text = reader.ReadString();
                        OutsUI.Text = reader.ReadString();

                        // UpdateBallAndStrikeButtons clamps the count to at most 3 balls and 2
                        // strikes, and picks the matching button images.
                        nBalls = reader.ReadInt32();
                        nStrikes = reader.ReadInt32();

                        UpdateBallAndStrikeButtons();
                        
                        // The batting side is inferred from the inning label. Any text containing
                        // "Top" means the away team bats; any other text means the home team bats.
                        if (this.InningUI.Text.Contains("Top"))
                        {
                            this.IsHomeTeamBatting = false;
                        }
                        else
                        {
                            this.IsHomeTeamBatting = true;
                        }

                        int queryPosition;

                        // The batter entry boxes take the batting team's color, with contrasting
                        // text.
                        if (IsHomeTeamBatting)
                        {
                            PlayerNumber.Background = HomeTeam.teamColor;
                            PlayerInfo.Background = HomeTeam.teamColor;

                            PlayerNumber.Foreground = ContrastColor(HomeTeam.teamColor);
                            PlayerInfo.Foreground = ContrastColor(HomeTeam.teamColor);

                            // queryPosition feeds the "Batting ...:" label; for example, position
                            // 2 gives "Batting 2nd:".
                            queryPosition = HomeTeam.BattingPosition();
                            HomeTeam.OnDeckBatter();
                            HomeTeam.InHoleBatter();
                        }
                        else
                        {
                            PlayerNumber.Background = AwayTeam.teamColor;
                            PlayerInfo.Background = AwayTeam.teamColor;

                            PlayerNumber.Foreground = ContrastColor(AwayTeam.teamColor);
                            PlayerInfo.Foreground = ContrastColor(AwayTeam.teamColor);

                            queryPosition = AwayTeam.BattingPosition();
                            AwayTeam.OnDeckBatter();
                            AwayTeam.InHoleBatter();
                        }

                        this.PlayerInfo.SelectionForeground = ContrastColor(this.PlayerInfo.SelectionBackground);

                        BattingPositionLabel.Text = "Batting " + ToOrdinal(queryPosition) + ":";

                        // Important that we read these guys in the correct order.
                        UIPlayer batter = ReadBaseRunner(reader);
                        // Null means the slot was saved empty, with jersey -99. A batter who is
                        // present also fills the jersey and name boxes.
                        if (batter != null)
                        {
                            batter.fieldPage = this;
                            BallField.Children.Add(batter);
                            batter.PlaceAt(BasePosition.Batting);

                            PlayerNumber.Text = batter.playerInfo.jerseyNumber.ToString();
                            PlayerInfo.Text = batter.playerInfo.playerName;
                        }

                        UIPlayer first = ReadBaseRunner(reader);
                        if (first != null)
                        {
                            first.fieldPage = this;
                            BallField.Children.Add(first);
                            first.PlaceAt(BasePosition.First);
                        }

                        UIPlayer second = ReadBaseRunner(reader);
                        if (second != null)
                        {
                            second.fieldPage = this;
                            BallField.Children.Add(second);
                            second.PlaceAt(BasePosition.Second);
                        }

                        UIPlayer third = ReadBaseRunner(reader);
                        if (third != null)
                        {
                            third.fieldPage = this;
                            BallField.Children.Add(third);
                            third.PlaceAt(BasePosition.Third);
                        }
                        
                        reader.Close();
                    }                   
                }
                else
                {
                    this.bTeamsExist = false;

                    NewGame();
                    return;
                }
            }
            catch (Exception e)
            {
                // The message shows for any failure, including a short or damaged GameState file.
                MessageBox.Show("Exception while loading: " + e.Message);

                // If we don't have team yet, we need to set up before we can do anything else.
                if (!this.bTeamsExist)
                {
                    // ResetTeams for both sides followed by doNewGameWork leaves the page with
                    // usable teams after a load that failed before any teams existed.
                    this.ResetTeams(true, true);
                    this.doNewGameWork();
                }
            }

            // Reached after a successful load and after a caught failure, but not after either of
            // the two early NewGame returns.
            bUnsavedChanges = false;
            AcceptPlayButton.Visibility = Visibility.Collapsed;

            UpdateUndoRedoButtons();
            // Re-enables the count buttons, entry boxes and application bar, whatever state the
            // pop-up controls were in before loading.
            enableAfterPopups();
        }

        // ***************************************************************************
        public void SaveState(bool bSaveSheets = true)
        {
            // In advanced mode, the only mode with score sheets, the sheets are always written, since
            // LoadState reads them from every save. In easy mode SaveState(false) leaves them alone.
            if (bSaveSheets || bAdvancedMode)
            {
                homeScoreSheet.Save("homeScore" + (saveNumber + 1).ToString() + ".bin");
                awayScoreSheet.Save("awayScore" + (saveNumber + 1).ToString() + ".bin");
            }

            // Snapshots go to the next number, and the counter advances only after the file is
            // closed. For example, with saveNumber 4 this writes GameState5.bin, and then both
            // counters become 5.
            using (IsolatedStorageFileStream fileStream = storageObject.OpenFile("GameState" + (saveNumber + 1).ToString() + ".bin", FileMode.Create))
            {
                BinaryWriter writer = new BinaryWriter(fileStream);

                writer.Write(AwayTeam.teamName);
                // The cast requires the team color to be a SolidColorBrush. Its Color.ToString()
                // gives the "#AARRGGBB" text that TranslateColorString parses back.
                SolidColorBrush marshaledBrush = (SolidColorBrush)AwayTeam.teamColor;
                writer.Write(marshaledBrush.Color.ToString());

                writer.Write(AwayTeam.rosterSize);
                for (int i = 0; i < AwayTeam.rosterSize; i++)
                {
                    writer.Write(AwayTeam.Roster[i].jerseyNumber);
                    writer.Write(AwayTeam.Roster[i].playerName);
                }

                writer.Write(AwayTeam.currentBatter);

                writer.Write(HomeTeam.teamName);
                marshaledBrush = (SolidColorBrush)HomeTeam.teamColor;
                writer.Write(marshaledBrush.Color.ToString());

                writer.Write(HomeTeam.rosterSize);
                for (int i = 0; i < HomeTeam.rosterSize; i++)
                {
                    writer.Write(HomeTeam.Roster[i].jerseyNumber);
                    writer.Write(HomeTeam.Roster[i].playerName);
                }
                writer.Write(HomeTeam.currentBatter);

                // The write order must mirror the reads in LoadState exactly, including home score
                // before away score.
                writer.Write(HomeScoreUI.Text);
                writer.Write(AwayScoreUI.Text);

                writer.Write(InningUI.Text);
                writer.Write(OutsUI.Text);

                writer.Write(nBalls);
                writer.Write(nStrikes);

                // Write the lineup info for each runner                 
                WriteBaseRunner(RunnerAt(BasePosition.Batting), writer);
                // The four slots are written in order: batter, first, second, third. LoadState
                // reads them in that same order and places each one at the matching base.
                WriteBaseRunner(RunnerAt(BasePosition.First), writer);
                WriteBaseRunner(RunnerAt(BasePosition.Second), writer);
                WriteBaseRunner(RunnerAt(BasePosition.Third), writer);
                
                writer.Close();
            }
                                             
            saveNumber++;
            // highestSaveNumber is set to the new snapshot even if it was higher before, so no
            // larger number stays recorded as the highest.
            highestSaveNumber = saveNumber;

            // The counter file is rewritten only after the snapshot succeeds. If writing the
            // snapshot throws, nothing catches it here, and Savenumber.bin still names the
            // previous save.
            using (IsolatedStorageFileStream fileStream = storageObject.OpenFile("Savenumber.bin", FileMode.Create))
            {
                BinaryWriter writer = new BinaryWriter(fileStream);

                writer.Write(saveNumber);
                writer.Write(highestSaveNumber);
                writer.Close();
            }

            bUnsavedChanges = false;
            UpdateUndoRedoButtons();
        }

        // **********************************************************************
        private void WriteBaseRunner(UIPlayer pl, BinaryWriter writer)
        {
            // An empty slot still writes three values so the reader stays aligned. A jersey of -99
            // marks it as empty, because ReadBaseRunner treats any negative jersey as no player.
            if (pl != null)
            {
                writer.Write(pl.playerInfo.jerseyNumber);
                writer.Write(pl.playerInfo.playerName);
                writer.Write(pl.lineupSpot);
            }
            else
            {
                writer.Write( -99 );
                writer.Write("");
                writer.Write( -99 );
            }
        }

        // **********************************************************************
        private UIPlayer ReadBaseRunner(BinaryReader reader)
        {
            // All three values are read before the check, so an empty slot's string and lineup
            // value are consumed too, and the next slot starts in the right place.
            int jerseyNumber = reader.ReadInt32();
            string playerName = reader.ReadString();
            int lineupSpot = reader.ReadInt32();

            if (jerseyNumber < 0)
            {
                // Represents the empty player
                return null;
            }

            // The rebuilt player carries only jersey, name and lineup spot. The caller sets
            // fieldPage, adds it to the field and places it on a base.
            UIPlayer ret = new UIPlayer();
            RosterPlayer playerInfo = new RosterPlayer();
            playerInfo.jerseyNumber = jerseyNumber;
            playerInfo.playerName = playerName;

            ret.SetInfo(playerInfo, lineupSpot);

            return ret;
        }

        // **********************************************************************
        public void LoadOptions()
        {
            // Declared outside the try block so the catch can close a stream that was opened
            // before the failure.
            IsolatedStorageFileStream fileStream = null;
            try
            {
                // Set the default options in case we don't find what we're looking for.
                gameLengthInnings = 9;
                bAdvancedMode = true;

                // A missing file leaves the defaults above in place, with no message.
                if (storageObject.FileExists("Options.bin"))
                {
                    fileStream = new IsolatedStorageFileStream("Options.bin", FileMode.Open, storageObject);

                    BinaryReader reader = new BinaryReader(fileStream);

                    // Load in the game length
                    gameLengthInnings = reader.ReadInt32();

                    // Load in whether or not we're in advanced mode
                    int temp = reader.ReadInt32();
                    // Any nonzero value means advanced mode; SaveOptions only ever writes 1 or 0.
                    if (temp != 0)
                        bAdvancedMode = true;
                    else
                        bAdvancedMode = false;

                    reader.Close();
                }
            }
            catch
            {
                // A corrupt or short options file falls back to the same defaults as a missing
                // one, and is closed.
                if (fileStream != null)
                    fileStream.Close();
                gameLengthInnings = 9;
                bAdvancedMode = true;
            }
        }

        // **********************************************************************
        public void SaveOptions()
        {
            // The layout is an Int32 for innings, then an Int32 flag, matching LoadOptions. Any
            // failure is swallowed without a message.
            try
            {
                IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream("Options.bin", FileMode.Create, storageObject);
                BinaryWriter writer = new BinaryWriter(fileStream);

                writer.Write(gameLengthInnings);
                                    
                if (bAdvancedMode)
                    writer.Write( 1 );
                else
                    writer.Write( 0 );
                
                writer.Close();
            }
            catch
            { }
        }

        // **********************************************************************
        public void SaveTeam(bool bSaveHomeTeam)
        {
            string filename;
            string userFacingName;

            // The file name is built from the team name; for example, "Cubs" gives team_Cubs.bin.
            // LoadTeam and LoadTeamNameAndColor recover the name from this same pattern.
            if (bSaveHomeTeam)
            {
                filename = "team_" + HomeTeam.teamName + ".bin";
                userFacingName = HomeTeam.teamName;
            }
            else
            {
                filename = "team_" + AwayTeam.teamName + ".bin";
                userFacingName = AwayTeam.teamName;
            }

            IsolatedStorageFileStream fileStream = null;
            try
            {
                // Cancel returns before the file is opened, so the stored team is left untouched.
                if (storageObject.FileExists(filename))
                {
                    if (MessageBox.Show("A team called '" + userFacingName + "' already exists in storage.  Press OK to overwrite.", "Warning", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                        return;
                }

                fileStream = new IsolatedStorageFileStream(filename, FileMode.Create, storageObject);
                BinaryWriter writer = new BinaryWriter(fileStream);

                // Write the team info (name, color, roster)
                if (!bSaveHomeTeam)
                {
                    // A team file holds the name, color text, roster size and roster pairs. This
                    // is the same team block as in a game snapshot, but without currentBatter.
                    writer.Write(AwayTeam.teamName);
                    SolidColorBrush marshaledBrush = (SolidColorBrush)AwayTeam.teamColor;
                    writer.Write(marshaledBrush.Color.ToString());

                    // Write the away team roster
                    writer.Write(AwayTeam.rosterSize);
                    for (int i = 0; i < AwayTeam.rosterSize; i++)
                    {
                        writer.Write(AwayTeam.Roster[i].jerseyNumber);
                        writer.Write(AwayTeam.Roster[i].playerName);
                    }
                }
                else
                {
                    writer.Write(HomeTeam.teamName);
                    SolidColorBrush marshaledBrush = (SolidColorBrush)HomeTeam.teamColor;
                    writer.Write(marshaledBrush.Color.ToString());

                    // Write the home team roster
                    writer.Write(HomeTeam.rosterSize);
                    for (int i = 0; i < HomeTeam.rosterSize; i++)
                    {
                        writer.Write(HomeTeam.Roster[i].jerseyNumber);
                        writer.Write(HomeTeam.Roster[i].playerName);
                    }
                }
                
                writer.Close();

                // The confirmation appears only after the writer has closed without an exception.
                MessageBox.Show("Team '" + userFacingName + "' has been saved.");
            }
            catch
            {
                // A failed save closes its file and says so, since no confirmation follows.
                if (fileStream != null)
                    fileStream.Close();
                MessageBox.Show("An error occurred while trying to save team '" + userFacingName + "'.", "Error", MessageBoxButton.OK);
                return;
            }
        }

        // **********************************************************************
        public bool LoadTeam(bool bLoadHomeTeam, string teamFileName)
        {
            // This special name stands for the generic entry. Instead of reading a file, it resets
            // just the chosen side: (true, false) for home and (false, true) for away.
            if (teamFileName == "team_[Load Generic Team].bin")
            {
                if (bLoadHomeTeam)
                {
                    ResetTeams(true, false);
                    return true;
                }
                else
                {
                    ResetTeams(false, true);
                    return true;
                }
            }

            string teamName;
            // For example, "team_Cubs.bin" becomes "Cubs.bin" after Substring(5), and then "Cubs"
            // when cut at ".bin". Names that do not start with team_ return false without touching
            // storage.
            if (teamFileName.StartsWith("team_"))
            {
                teamName = teamFileName.Substring(5);
                teamName = teamName.Substring(0, teamName.IndexOf(".bin"));
            }
            else
            {
                return false;
            }

            IsolatedStorageFileStream fileStream = null;
            try
            {
                if (!storageObject.FileExists(teamFileName))
                {
                    return false;
                }

                fileStream = new IsolatedStorageFileStream(teamFileName, FileMode.Open, storageObject);
                BinaryReader reader = new BinaryReader(fileStream);

                string temp;

                // Read the team info
                if (!bLoadHomeTeam)
                {
                    // The away team object is replaced before any read, and the header labels
                    // update as each field arrives.
                    AwayTeam = new Team();
                    AwayTeam.isHomeTeam = false;
                    temp = reader.ReadString();
                    AwayTeam.teamName = temp;
                    AwayTeamUI.Text = temp;

                    temp = reader.ReadString();
                    AwayTeam.teamColor = TranslateColorString(temp);
                    AwayBackground.Fill = AwayTeam.teamColor;
                    AwayTeamUI.Foreground = ContrastColor(AwayTeam.teamColor);

                    AwayTeam.rosterSize = reader.ReadInt32();
                    for (int i = 0; i < AwayTeam.rosterSize; i++)
                    {
                        AwayTeam.Roster[i] = new RosterPlayer();

                        AwayTeam.Roster[i].jerseyNumber = reader.ReadInt32();
                        AwayTeam.Roster[i].playerName = reader.ReadString();
                    }

                    // Called once the roster is filled, because team files store no current
                    // batter.
                    AwayTeam.ResetOrder();
                }
                else
                {
                    HomeTeam = new Team();
                    HomeTeam.isHomeTeam = true;
                    temp = reader.ReadString();
                    HomeTeam.teamName = temp;
                    HomeTeamUI.Text = temp;

                    temp = reader.ReadString();
                    HomeTeam.teamColor = TranslateColorString(temp);
                    HomeBackground.Fill = HomeTeam.teamColor;
                    HomeTeamUI.Foreground = ContrastColor(HomeTeam.teamColor);

                    HomeTeam.rosterSize = reader.ReadInt32();
                    for (int i = 0; i < HomeTeam.rosterSize; i++)
                    {
                        HomeTeam.Roster[i] = new RosterPlayer();

                        HomeTeam.Roster[i].jerseyNumber = reader.ReadInt32();
                        HomeTeam.Roster[i].playerName = reader.ReadString();
                    }

                    HomeTeam.ResetOrder();
                }
                
                reader.Close();
            }
            catch
            {
                // Any read failure closes the file and reports false to the caller. A team object
                // that was already replaced stays replaced.
                if (fileStream != null)
                    fileStream.Close();
                return false;
            }

            return true;
        }

        // **********************************************************************
        public bool LoadTeamNameAndColor(string teamFileName, out string teamName, out Brush teamColor)
        {
            // The out parameters get values first, so every return path leaves them set; a name
            // outside the team_ pattern yields "" and null.
            teamName = "";
            teamColor = null;

            if (teamFileName.StartsWith("team_"))
            {
                teamName = teamFileName.Substring(5);
                teamName = teamName.Substring(0, teamName.IndexOf(".bin"));
            }
            else
            {
                return false;
            }

            IsolatedStorageFileStream fileStream = null;
            try
            {
                // A missing file returns false with the name parsed from the file name still in
                // teamName.
                if (!storageObject.FileExists(teamFileName))
                {
                    return false;
                }

                fileStream = new IsolatedStorageFileStream(teamFileName, FileMode.Open, storageObject);
                BinaryReader reader = new BinaryReader(fileStream);

                string temp;
                
                // Only the first two strings are read, so no roster parsing is needed. The name
                // stored in the file replaces the one parsed from the file name.
                temp = reader.ReadString();
                teamName = temp;

                temp = reader.ReadString();
                teamColor = TranslateColorString(temp);

                reader.Close();
            }
            catch
            {
                if (fileStream != null)
                    fileStream.Close();
                return false;
            }

            return true;
        }

        // **********************************************************************
        public static SolidColorBrush TranslateColorString(string str)
        {
            // Expects "#AARRGGBB": index 0 is skipped and four two-digit hex bytes are read. For
            // example, "#FF102030" gives A 255, R 16, G 32 and B 48. A short or non-hex string
            // throws.
            byte A = byte.Parse(str.Substring(1, 2), NumberStyles.HexNumber);
            byte R = byte.Parse(str.Substring(3, 2), NumberStyles.HexNumber);
            byte G = byte.Parse(str.Substring(5, 2), NumberStyles.HexNumber);
            byte B = byte.Parse(str.Substring(7, 2), NumberStyles.HexNumber);

            SolidColorBrush temp = new SolidColorBrush(Color.FromArgb(A, R, G, B));

            return temp;
        }

        // **********************************************************************
        // Note: assumes bgBrush is a SolidColorBrush
        private Brush ContrastColor(Brush bgBrush)
        {
            Color bgColor = ((SolidColorBrush)bgBrush).Color;

            Color ret = new Color();

            ret.A = 255;

            // The sum of the three channels ranges from 0 to 765. Above 380 the result is opaque
            // black, otherwise white. For example, 255+255+0 = 510 gives black, 0+0+128 = 128
            // gives white, and exactly 380 gives white.
            if (bgColor.R + bgColor.B + bgColor.G > 380)
            {
                ret.R = 0;
                ret.B = 0;
                ret.G = 0;
            }
            else
            {
                ret.R = 255;
                ret.B = 255;
                ret.G = 255;
            }

            return new SolidColorBrush(ret);
        }

        #endregion

        #region Miscellaneous Functions

        // **********************************************************************
        public static string ToOrdinal(int n)
        {
            // Only 1, 2 and 3 get their own suffixes; every other value appends "th", so 4 gives
            // "4th" and 0 gives "0th".
            if (n == 1)
            {
                return "1st";
            }
            else if (n == 2)
            {
                return "2nd";
            }
            else if (n == 3)
            {
                return "3rd";
            }
            else
            {
                return n.ToString() + "th";
            }
        }
        #endregion

        #region Button-click events

        // **********************************************************************
        private void BallsButton_Click(object sender, RoutedEventArgs e)
        {
            // Do absolutely nothing if the batter isn't on the field yet.
            UIPlayer batter = RunnerAt(BasePosition.Batting);
            if (batter == null)
            {
                return;
            }

            // At 3 balls a click makes 4 and opens the walk pop-up, but UpdateBallAndStrikeButtons
            // below clamps nBalls back to 3. The saved snapshot therefore holds 3 balls while the
            // pop-up waits.
            nBalls++;

            if (nBalls >= 4)
            {
                // Open the pop-up for the ball
                this.disableForPopups();
                BallPopup.IsOpen = true;
            }

            // Pitch-by-pitch saves pass false, so in easy mode only the game state file is
            // rewritten.
            UpdateUndoRedoButtons();
            UpdateBallAndStrikeButtons();
            // Pitch-by-pitch saves pass false, so in easy mode only the game state file is
            // rewritten.
            SaveState(false);
        }

        // **********************************************************************
        private void walkYesButton_Click(object sender, RoutedEventArgs e)
        {
            UIPlayer batter = RunnerAt(BasePosition.Batting);
            if (batter != null)
            {
                // The batter goes to first. In advanced mode a Walk result is recorded before
                // NewBatter brings up the next batter.
                batter.MoveTo(BasePosition.First);
            }

            if (bAdvancedMode)
            {
                this.currentPlayResult = PlayResult.Walk;
                StorePlayResult();
            }

            NewBatter();

            UpdateUndoRedoButtons();
            UpdateBallAndStrikeButtons();
            // A full save, since the plate appearance is over; the pop-up closes only after the
            // save.
            SaveState();

            enableAfterPopups();
            BallPopup.IsOpen = false;
        }

        // **********************************************************************
        private void walkNoButton_Click(object sender, RoutedEventArgs e)
        {
            // Set it to three and let the user modify his count or leave it.            
            nBalls = 3;
            UpdateBallAndStrikeButtons();
            // Saves the corrected count of 3 balls before the pop-up closes and the controls come
            // back.
            SaveState();

            enableAfterPopups();
            BallPopup.IsOpen = false;
        }

        // **********************************************************************
        private void StrikesButton_Click(object sender, RoutedEventArgs e)
        {
            // Do absolutely nothing if the batter isn't on the field yet.
            UIPlayer batter = RunnerAt(BasePosition.Batting);
            if (batter == null)
            {
                return;
            }

            // The third strike opens the advanced pop-up, which asks swinging or looking, or the
            // simple one. The count is then clamped back to 2 before saving.
            nStrikes++;

            if (nStrikes >= 3)
            {
                // Open the pop-up for the strikes
                this.disableForPopups();
                if (bAdvancedMode)
                    this.AdvancedModeStrikePopup.IsOpen = true;
                else
                    StrikePopup.IsOpen = true;
            }

            UpdateUndoRedoButtons();
            UpdateBallAndStrikeButtons();
            SaveState(false);
        }

        // **********************************************************************
        private void strikeoutYesButton_Click(object sender, RoutedEventArgs e)
        {
            UIPlayer batter = RunnerAt(BasePosition.Batting);            
            // The batter moves to Out. In advanced mode the result set by the swinging or looking
            // handler is stored before the out is counted and NewBatter runs.
            batter.MoveTo(BasePosition.Out, true, true);

            if (bAdvancedMode)
                this.StorePlayResult();

            incrementOuts(true);

            NewBatter();

            UpdateUndoRedoButtons();
            UpdateBallAndStrikeButtons();
            SaveState();

            enableAfterPopups();
            StrikePopup.IsOpen = false;
            // Both pop-ups are closed because this handler serves both of them.
            AdvancedModeStrikePopup.IsOpen = false;
        }

        // **********************************************************************
        private void adv_strikeoutYesSwingButton_Click(object sender, RoutedEventArgs e)
        {
            // The result is set before delegating, so the shared handler stores KSwinging. The
            // looking handler below does the same with KLooking.
            this.currentPlayResult = PlayResult.KSwinging;
            this.strikeoutYesButton_Click(sender, e);
        }

        // **********************************************************************
        private void adv_strikeoutYesLookButton_Click(object sender, RoutedEventArgs e)
        {
            this.currentPlayResult = PlayResult.KLooking;
            this.strikeoutYesButton_Click(sender, e);
        }

        // **********************************************************************
        private void strikeoutNoButton_Click(object sender, RoutedEventArgs e)
        {            
            // Resetting to 2 leaves the count one strike short of a strikeout, ready for the user
            // to adjust.
            nStrikes = 2;
            UpdateBallAndStrikeButtons();
            SaveState();

            enableAfterPopups();
            StrikePopup.IsOpen = false;
            AdvancedModeStrikePopup.IsOpen = false;
        }

        // **********************************************************************
        private void PlayerNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Let the Player and Current Team know about the new info
            UpdateRosterWithPlayerInfo();
        }

        // **********************************************************************
        private void PlayerInfo_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Let the Player and Current Team know about the new info
            UpdateRosterWithPlayerInfo();
        }

        #endregion

        #region Private Functions

        // **********************************************************************
        private void UpdateBallAndStrikeButtons()
        {
            // Clamping here means 4 balls or 3 strikes never survive past this call, so every
            // caller sees at most 3 and 2.
            if (nBalls >= 3)
                nBalls = 3;
            if (nStrikes >= 2)
                nStrikes = 2;

            // The count buttons are enabled only while a batter is present.
            if (RunnerAt(BasePosition.Batting) == null)
            {
                BallsButton.IsEnabled = false;
                StrikesButton.IsEnabled = false;
            }
            else
            {
                BallsButton.IsEnabled = true;
                StrikesButton.IsEnabled = true;
            }

            bool bLightTheme = false;
            // The theme resource picks the light-theme images (lb_, lk_) or the dark ones (b_,
            // k_).
            if ((Visibility)Application.Current.Resources["PhoneLightThemeVisibility"] == Visibility.Visible)
            {
                bLightTheme = true;
            }

            // Each button's content must be an Image. A count of 3 or more balls falls to the last
            // branch.
            Image balls = (Image)this.BallsButton.Content;
            if (nBalls == 0)
            {
                if (bLightTheme)
                    balls.Source = lb_0;
                else
                    balls.Source = b_0;
            }
            else if (nBalls == 1)
            {
                if (bLightTheme)
                    balls.Source = lb_1;
                else
                    balls.Source = b_1;
            }
            else if (nBalls == 2)
            {
                if (bLightTheme)
                    balls.Source = lb_2;
                else
                    balls.Source = b_2;
            }
            else
            {
                if (bLightTheme)
                    balls.Source = lb_3;
                else
                    balls.Source = b_3;
            }

            Image strikes = (Image)this.StrikesButton.Content;
            if (nStrikes == 0)
            {
                if (bLightTheme)
                    strikes.Source = lk_0;
                else
                    strikes.Source = k_0;
            }
            else if (nStrikes == 1)
            {
                if (bLightTheme)
                    strikes.Source = lk_1;
                else
                    strikes.Source = k_1;
            }
            else
            {
                if (bLightTheme)
                    strikes.Source = lk_2;
                else
                    strikes.Source = k_2;
            }
        }

        // **********************************************************************
        private void UpdateRosterWithPlayerInfo()
        {
            // Let the Player and Current Team know about the new info
            try
            {
                // Convert.ToInt32 throws on text that is not a number, such as "1a"; the catch
                // ignores it, so a partly typed jersey does not change the roster.
                int newNum = Convert.ToInt32(PlayerNumber.Text);
                if (newNum >= 0)
                {
                    // Not allowed to have a negative number in the roster

                    if (IsHomeTeamBatting)
                        HomeTeam.UpdateCurrentPlayer(newNum, PlayerInfo.Text);
                    else
                        AwayTeam.UpdateCurrentPlayer(newNum, PlayerInfo.Text);

                    // The batter's on-field label and info are updated from the boxes, keeping the
                    // existing lineup spot.
                    UIPlayer batter = RunnerAt(BasePosition.Batting);

                    batter.Text = PlayerNumber.Text;
                    RosterPlayer info = new RosterPlayer();
                    info.jerseyNumber = newNum;
                    info.playerName = PlayerInfo.Text;
                    batter.SetInfo(info, batter.lineupSpot);                    
                }
                
            }
            catch (Exception)
            {
                // If user is editing the info and the number is messed up, this gets null and we ignore it.
            }
        }

        // **********************************************************************
        private void PlayerNumber_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting all lets the next keystroke replace the whole value.
            this.PlayerNumber.SelectAll();
        }

        // **********************************************************************
        private void PlayerInfo_GotFocus(object sender, RoutedEventArgs e)
        {
            this.PlayerInfo.SelectAll();
        }

        private void PlayerNumber_KeyUp(object sender, KeyEventArgs e)
        {
            // On platform key code 13 the edit is applied to the roster and saved in full, and
            // focus moves to DummyButton, away from the text box.
            if (e.PlatformKeyCode == 13)
            {
                UpdateRosterWithPlayerInfo();
                SaveState();

                DummyButton.Focus();
            }
        }

        private void PlayerInfo_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.PlatformKeyCode == 13)
            { 
                // Same commit, save and focus move as in the jersey box.
                UpdateRosterWithPlayerInfo();
                SaveState();

                DummyButton.Focus();
            }
        }

        #endregion

        private void EndInningMenuItem_Click(object sender, EventArgs e)
        {
            // NewInning(true) and then NewBatter run only after OK. This handler itself does not
            // call SaveState.
            if (System.Windows.MessageBox.Show("This will end the inning, even though there are less than 3 outs.", "Are you sure?", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                this.NewInning(true);
                this.NewBatter();
            }
        }

        // **********************************************************************
        public bool OkToEnableAcceptButton()
        {
            // Not enough information
            if (RunnerAt(BasePosition.Limbo) != null)
                return false;
            
            // A fielder's choice is incomplete until some player is placed in Out.
            if (bFieldersChoice && RunnerAt(BasePosition.Out) == null)
                return false;

            // The user marked the ball in play, but bBallInPlay is not yet set.
            if (bUserChoseBallInPlay && !bBallInPlay)
                return false;

            return true;
        }

        // **********************************************************************
        private void disableForPopups()
        {
            // Paired with enableAfterPopups. It hides and disables the count buttons, entry boxes
            // and application bar so nothing changes while a pop-up is open.
            BallsButton.IsEnabled = false;
            StrikesButton.IsEnabled = false;
            BallsButton.Visibility = Visibility.Collapsed;
            StrikesButton.Visibility = Visibility.Collapsed;
            PlayerInfo.IsEnabled = false;
            PlayerNumber.IsEnabled = false;
            this.ApplicationBar.IsVisible = false;
        }

        // **********************************************************************
        private void enableAfterPopups()
        {
            // Enables the count buttons unconditionally; UpdateBallAndStrikeButtons is what sets
            // them from whether a batter is present.
            BallsButton.IsEnabled = true;
            StrikesButton.IsEnabled = true;
            BallsButton.Visibility = Visibility.Visible;
            StrikesButton.Visibility = Visibility.Visible;
            PlayerInfo.IsEnabled = true;
            PlayerNumber.IsEnabled = true;
            this.ApplicationBar.IsVisible = true;
        }
    }
}
