/*
 * Keeps the at-bat squares of one team's scoresheet in play order, saves and loads them as a
 * binary file in isolated storage, and turns them into text, a box score or a drawn grid on a
 * Canvas. Squares come in through AddToSheet or Load, and the layout code depends on that order.
 * GetColumnHeadings and GetGridColumn open a new grid column when the inning number changes, or
 * when the batting order wraps back to the spot that opened the inning. ShowInCanvas then places
 * each square at its grid column and its order-spot row. Players are matched by jersey number plus
 * name, and FindPlayersInRow and TallyForPlayer together build each box-score line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;

namespace ScoreHelper
{
    public class ScoreSheet
    {

        /// <summary>
        /// Size of one at-bat cell in the grid. The grid starts 80 units down, which is
        /// TOPTITLEHEIGHT plus TOPHDINGHEIGHT, so column headings sit from 50 to 80.
        /// </summary>
        const double BOXWIDTH = 100;
        const double BOXHEIGHT = 95;
        const double TOPHDINGHEIGHT = 30;
        const double LEFTHDINGWIDTH = 200;
        const double TOPTITLEHEIGHT = 50;

        /// <summary>
        /// Squares in the order they were added. Column layout and end-of-inning marks are worked
        /// out from this order, so it must follow play order.
        /// </summary>
        List<ScoreSheetSquare> squares;

        public ScoreSheet()
        {
            squares = new List<ScoreSheetSquare>();
            squares.Clear();
        }
        public void AddToSheet(ScoreSheetSquare sq)
        {
            squares.Add(sq);
        }
        /// <summary>
        /// Scans from the newest square back, so a player who batted several times gets their
        /// latest square. Returns null when no square has the same jersey number and name.
        /// </summary>
        public ScoreSheetSquare GetPlayerSquare(RosterPlayer pl)
        {
            for (int i = squares.Count - 1; i >= 0; i--)
                if ((squares[i].player.jerseyNumber == pl.jerseyNumber) && (squares[i].player.playerName == pl.playerName))
                    return squares[i];
            return null;
        }
        /// <summary>
        /// Only the newest square for the same player is changed, and only its base reached and out
        /// details are copied. Other fields of sq are ignored, and nothing happens if no square
        /// matches.
        /// </summary>
        public void UpdateSquare(ScoreSheetSquare sq)
        {
            for (int i = squares.Count - 1; i >= 0; i--)
                if ((squares[i].player.jerseyNumber == sq.player.jerseyNumber) && (squares[i].player.playerName == sq.player.playerName))
                {
                    squares[i].SetMaxBase(sq.baseReached);
                    squares[i].SetOut(sq.bMadeAnOut, sq.outNumber,sq.onBasePutOut);
                    return;
                }
        }
        /// <summary>
        /// Writes an Int32 count, then 16 fields per square in a fixed order, with enums stored as
        /// Int32. Load reads the same fields in the same order, so any change here must be made
        /// there too. FileMode.Create replaces an existing file, and any exception is swallowed
        /// without notice.
        /// </summary>
        public void Save(string fname)
        {
            try
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (IsolatedStorageFileStream istr = new IsolatedStorageFileStream(fname, FileMode.Create, store))
                    {
                        BinaryWriter writer = new BinaryWriter(istr);
                        // The count comes first so Load knows how many records to read.
                        writer.Write(squares.Count);
                        for (int j = 0; j < squares.Count; j++)
                        {
                            writer.Write(squares[j].bHomeTeam);
                            writer.Write(squares[j].orderSpot);
                            writer.Write(squares[j].inningNumber);
                            writer.Write(squares[j].player.jerseyNumber);
                            writer.Write(squares[j].player.playerName);
                            writer.Write(squares[j].opposingPitcher.jerseyNumber);
                            writer.Write(squares[j].opposingPitcher.playerName);
                            writer.Write(squares[j].nBalls);
                            writer.Write(squares[j].nStrikes);
                            writer.Write(squares[j].nRBI);
                            writer.Write((int)squares[j].result);
                            writer.Write(squares[j].textResult);
                            writer.Write((int)squares[j].baseReached);
                            writer.Write(squares[j].bMadeAnOut);
                            writer.Write(squares[j].outNumber);
                            writer.Write((int)squares[j].onBasePutOut);
                        }
                        writer.Close();
                    }
                }
            }
            catch
            {
            }

        }
        /// <summary>
        /// Replaces the current squares with those in the named file. A missing file leaves the
        /// sheet empty.
        /// </summary>
        public void Load(string fname)
        {
            try
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // Cleared before the existence check, so a missing file still leaves no old
                    // squares behind.
                    squares.Clear();
                    if (store.FileExists(fname) == false)
                        return;
                    using (IsolatedStorageFileStream istr = new IsolatedStorageFileStream(fname, FileMode.Open, store))
                    {
                        BinaryReader reader = new BinaryReader(istr);
                        int nSquares = reader.ReadInt32();
                        for (int i = 0; i < nSquares; i++)
                        {
                            ScoreSheetSquare sq = new ScoreSheetSquare();
                            sq.bHomeTeam = reader.ReadBoolean();
                            sq.orderSpot = reader.ReadInt32();
                            sq.inningNumber = reader.ReadInt32();
                            sq.player = new RosterPlayer();
                            sq.player.jerseyNumber = reader.ReadInt32();
                            sq.player.playerName = reader.ReadString();
                            sq.opposingPitcher = new RosterPlayer();
                            sq.opposingPitcher.jerseyNumber = reader.ReadInt32();
                            sq.opposingPitcher.playerName = reader.ReadString();
                            sq.nBalls = reader.ReadInt32();
                            sq.nStrikes = reader.ReadInt32();
                            sq.nRBI = reader.ReadInt32();
                            // Enum values are cast back from the Int32 values Save wrote, so
                            // reordering these enums would change the meaning of saved files.
                            sq.result = (MainPage.PlayResult)reader.ReadInt32();
                            sq.textResult = reader.ReadString();
                            sq.baseReached = (MainPage.BasePosition)reader.ReadInt32();
                            sq.bMadeAnOut = reader.ReadBoolean();
                            sq.outNumber = reader.ReadInt32();
                            sq.onBasePutOut = (MainPage.PlayResult)reader.ReadInt32();

                            squares.Add(sq);

                        }
                        reader.Close();
                    }
                }
            }
            catch
            {
                // Squares read before the failure stay in the list.
                MessageBox.Show("Error loading scoresheet data.");
            }

        }
        /// <summary>
        /// Joins each square's ToString with a "|" after every one, the last included. An empty
        /// sheet gives an empty string.
        /// </summary>
        public string ToText()
        {
            string res = "";
            for (int i = 0; i < squares.Count; i++)
            {
                res += squares[i].ToString() + "|";
            }
            return res;
        }
        /// <summary>
        /// Draws the score box background onto a 100 by 100 canvas and snapshots it into a
        /// WriteableBitmap. If the Uri cannot be made, the Image is returned with no Source.
        /// </summary>
        public Image ToImage()
        {
            Image res = new Image();
            res.Width = BOXWIDTH;
            res.Height = BOXWIDTH;

            Canvas cnvs = new Canvas();
            cnvs.Width = BOXWIDTH;
            cnvs.Height = BOXWIDTH;
            cnvs.Visibility = System.Windows.Visibility.Visible;

            Uri location;
            if (Uri.TryCreate("ScoreBox_sm.jpg", UriKind.RelativeOrAbsolute, out location))
            {
                BitmapImage bmp = new BitmapImage(location);
                ImageBrush imBrush = new ImageBrush();
                imBrush.ImageSource = bmp;
                cnvs.Background = imBrush;
                WriteableBitmap wb = new WriteableBitmap(cnvs, null);
                res.Source = wb;

            }


            return res;

        }
        /// <summary>
        /// Clears the canvas and draws, in order: the title, the empty cell grid, the column
        /// headings, the row headings with their names, and then each square's markup. Later
        /// children draw over earlier ones, so the squares end up on top of the grid.
        /// </summary>
        public void ShowInCanvas(Canvas canvas, Team team, string sheetTitle)
        {

            Uri location;
            if (!Uri.TryCreate("ScoreBox_sm.jpg", UriKind.RelativeOrAbsolute, out location))
                return;

            ImageBrush imBrush = new ImageBrush();
            BitmapImage bmp = new BitmapImage(location);
            imBrush.ImageSource = bmp;
           
            // Cleared first so that redrawing does not stack a second grid over the old one.
            canvas.Children.Clear();
            int nRows, nInnings;
            GetExtents(out nRows, out nInnings);
            List<string> colHdgs = GetColumnHeadings();
            
            // There is a row for every roster spot even if not all have batted yet, or more rows
            // if a square has a higher order spot.
            nRows = Math.Max(team.rosterSize, nRows);
            // For example, 7 headings and 9 rows give a canvas 200 + 700 = 900 wide and 80 + 855 =
            // 935 high.
            canvas.Width = LEFTHDINGWIDTH + BOXWIDTH * colHdgs.Count;
            canvas.Height = 80 + BOXHEIGHT * nRows;
            canvas.Background = new SolidColorBrush(Colors.White);

            TextBlock title = new TextBlock();
            title.Text = sheetTitle;
            title.VerticalAlignment = VerticalAlignment.Top;
            title.HorizontalAlignment = HorizontalAlignment.Left;
            title.Width = LEFTHDINGWIDTH;
            title.Height = BOXHEIGHT;
            title.FontFamily = new FontFamily("/ScoreHelper;component/Fonts/segoepr.ttf#Segoe Print");
            title.FontSize = 24;
            title.FontWeight = FontWeights.Bold;
            title.Foreground = new SolidColorBrush(Colors.Black);
            canvas.Children.Add(title);
            Canvas.SetLeft(title, 0);
            Canvas.SetTop(title, 0);


            // Every cell shares the same image brush, and each cell sits at 200 + 100 times its
            // column by 80 + 95 times its row.
            for (int nIndexCol = 0; nIndexCol < colHdgs.Count; nIndexCol++)
                for (int nGridRow = 0; nGridRow < nRows; nGridRow++)
                {
                    Rectangle rect = new Rectangle();
                    rect.VerticalAlignment = VerticalAlignment.Top;
                    rect.HorizontalAlignment = HorizontalAlignment.Left;
                    rect.Width = BOXWIDTH;
                    rect.Height = BOXHEIGHT;
                    rect.Fill = imBrush;
                    canvas.Children.Add(rect);
                    Canvas.SetLeft(rect, LEFTHDINGWIDTH + BOXWIDTH * nIndexCol);
                    Canvas.SetTop(rect, 80.0 + BOXHEIGHT * nGridRow);
                }
            for (int nIndexCol = 0; nIndexCol < colHdgs.Count; nIndexCol++)
            {
                TextBlock txt1 = new TextBlock();
                txt1.VerticalAlignment = VerticalAlignment.Top;
                txt1.HorizontalAlignment = HorizontalAlignment.Left;
                txt1.Width = BOXWIDTH ;
                txt1.Height = TOPHDINGHEIGHT;
                txt1.Text = colHdgs[nIndexCol];
                txt1.TextAlignment = TextAlignment.Center;
                // The headings and the outlines around them use the same colour string.
                txt1.Foreground = MainPage.TranslateColorString("#FF225588");
                canvas.Children.Add(txt1);
                Canvas.SetLeft(txt1, LEFTHDINGWIDTH + BOXWIDTH * nIndexCol);
                Canvas.SetTop(txt1, TOPTITLEHEIGHT);

                Rectangle rect = new Rectangle();
                rect.VerticalAlignment = VerticalAlignment.Top;
                rect.HorizontalAlignment = HorizontalAlignment.Left;
                rect.Width = BOXWIDTH ;
                rect.Height = TOPHDINGHEIGHT;
                rect.Stroke = MainPage.TranslateColorString("#FF225588");
                canvas.Children.Add(rect);
                Canvas.SetLeft(rect, LEFTHDINGWIDTH + BOXWIDTH * nIndexCol);
                Canvas.SetTop(rect, TOPTITLEHEIGHT);


            }
            for (int nRow = 0; nRow < nRows; nRow++)
            {
                TextBlock txt1 = new TextBlock();
                txt1.VerticalAlignment = VerticalAlignment.Top;
                txt1.HorizontalAlignment = HorizontalAlignment.Left;
                txt1.Width = LEFTHDINGWIDTH;
                txt1.Height = BOXHEIGHT;
                txt1.FontFamily = new FontFamily("/ScoreHelper;component/Fonts/andyb.ttf#Andy");
                txt1.FontSize = 24;
                txt1.Foreground = new SolidColorBrush(Colors.Black) ;
                canvas.Children.Add(txt1);
                Canvas.SetLeft(txt1, 0);
                Canvas.SetTop(txt1, 80.0 + BOXHEIGHT * nRow);

                Rectangle rect = new Rectangle();
                rect.VerticalAlignment = VerticalAlignment.Top;
                rect.HorizontalAlignment = HorizontalAlignment.Left;
                rect.Width = LEFTHDINGWIDTH ;
                rect.Height = BOXHEIGHT;
                rect.Stroke = MainPage.TranslateColorString("#FF225588");
                
                canvas.Children.Add(rect);
                Canvas.SetLeft(rect, 0);
                Canvas.SetTop(rect, 80.0 + BOXHEIGHT * nRow);


                // Order spots are 1-based while grid rows are 0-based, so row 0 shows spot 1.
                List<RosterPlayer> foundPlayer = FindPlayersInRow(nRow + 1);

                // A row with no recorded at-bat shows the roster player at the same index.
                if (foundPlayer.Count == 0)
                    txt1.Text = "#" + team.Roster[nRow].jerseyNumber.ToString() + ": " + team.Roster[nRow].playerName;
                else
                {
                    // At most three players are shown per row, and each one after the first goes
                    // on a new, indented line.
                    for (int i = 0; i < foundPlayer.Count && i < 3; i++)
                        if (i == 0)
                            txt1.Text = "#" + foundPlayer[i].jerseyNumber.ToString() + ": " + foundPlayer[i].playerName;
                        else
                            txt1.Text += "\r\n  #" + foundPlayer[i].jerseyNumber.ToString() + ": " + foundPlayer[i].playerName;
                }
            }

            // Holds the inning of the previous square. It starts at 1, so an inning-1 square at
            // the start draws no mark before it.
            int gridRow = 1;
            for (int i = 0; i < squares.Count; i++)
            {
                // When the inning changes, the previous square gets the end-of-inning mark in its
                // own cell. It is drawn before the current square is marked.
                if (squares[i].inningNumber != gridRow)
                {
                    squares[i - 1].SetEndOfInningMark(canvas, LEFTHDINGWIDTH + BOXWIDTH * (GetGridColumn(i-1) - 1),
                        80.0 + BOXHEIGHT * (squares[i-1].orderSpot - 1), BOXWIDTH, BOXHEIGHT);
                    gridRow = squares[i].inningNumber;
                }
                // The column from GetGridColumn is 1-based. For example, a square in column 2 at
                // order spot 4 goes at left 200 + 100 = 300 and top 80 + 3 × 95 = 365.
                squares[i].MarkupCanvas(canvas, LEFTHDINGWIDTH + BOXWIDTH * (GetGridColumn(i) - 1),
                    80.0 + BOXHEIGHT * (squares[i].orderSpot - 1), BOXWIDTH, BOXHEIGHT);
            }


        }
        /// <summary>
        /// Builds one entry per distinct player in each order spot, from spot 1 up to the highest
        /// spot recorded. Every entry ends with "|", and players after the first in a spot are
        /// prefixed with two spaces. An example entry is "#12 Smith: 2/4, 1 R, 0 RBI, 1 BB, 0 K|".
        /// </summary>
        public string ToBoxScore()
        {
            string res = "";
            int rows = 0;
            for (int i = 0; i < squares.Count; i++)
                if (squares[i].orderSpot > rows)
                    rows = squares[i].orderSpot;

            for (int nRow = 1; nRow <= rows; nRow++)
            {
                // Later players here carry an inning suffix in their names, and TallyForPlayer
                // still matches them to their squares by the name before that suffix.
                List<RosterPlayer> players = FindPlayersInRow(nRow);
                for (int i = 0; i < players.Count; i++)
                {
                    int hit, ab, runs, rbi, walks, strikeouts;
                    TallyForPlayer(nRow, players[i], out hit, out ab, out runs,
                        out rbi, out walks, out strikeouts);
                    if (i > 0)
                        res += "  ";
                    res += "#" + players[i].jerseyNumber.ToString() + " "
                        + players[i].playerName  + ": " + hit.ToString() + "/" + ab.ToString()
                        + ", " + runs.ToString() + " R, " + rbi.ToString() + " RBI, "
                        + walks.ToString() + " BB, " + strikeouts.ToString() + " K" +"|";
                }
            }
            return res;
        }
        /// <summary>
        /// Returns each distinct player who batted in this order spot, in the order first seen.
        /// Identity is the jersey number plus the name. The first player is returned as the stored
        /// object. Later players are new copies whose names have the inning of their first
        /// appearance appended, for example "Smith (3rd)". TallyForPlayer matches these copies by
        /// the name before that suffix.
        /// </summary>
        List<RosterPlayer> FindPlayersInRow(int nRow)
        {
            List <string> playerIds = new List<string>();
            List<RosterPlayer> unRepeatedPlayers = new List<RosterPlayer>();

            unRepeatedPlayers.Clear();
            playerIds.Clear();
            for (int i = 0; i < squares.Count; i++)
            {
                if (squares[i].orderSpot == nRow)
                {
                    // The key joins number and name, so the same name under a different jersey
                    // counts as a different player.
                    string playerId = squares[i].player.jerseyNumber.ToString() + "|" + squares[i].player.playerName; 
                    
                    if (playerIds.Contains(playerId) == false)
                    {
                        if (unRepeatedPlayers.Count >= 1)
                        {
                            RosterPlayer rp = new RosterPlayer();
                            rp.jerseyNumber = squares[i].player.jerseyNumber;
                            rp.playerName = squares[i].player.playerName + " (" +
                                MainPage.ToOrdinal(squares[i].inningNumber) + ")";
                            unRepeatedPlayers.Add(rp);
                        }
                        else
                            unRepeatedPlayers.Add(squares[i].player);
                        playerIds.Add(playerId);
                    }
                }
            }

            return unRepeatedPlayers;
        }
        /// <summary>
        /// Returns the highest order spot and the highest inning number among the squares, or 0 for
        /// both when there are none.
        /// </summary>
        void GetExtents(out int rows, out int innings)
        {
            int nRows = 0, nInnings = 0;
            for (int i = 0; i < squares.Count; i++)
            {
                if (squares[i].orderSpot > nRows)
                    nRows = squares[i].orderSpot;
                if (squares[i].inningNumber > nInnings)
                    nInnings = squares[i].inningNumber;
            }
            rows = nRows;
            innings = nInnings;

        }
        /// <summary>
        /// Gives one heading per grid column, labelled with its inning number. A repeated label
        /// marks a team that batted around, which happens when an inning's squares reach again the
        /// order spot that opened it. Columns are then added through inning 6. For example, innings
        /// 1 and 2 with batting around in inning 2 give 1, 2, 2, 3, 4, 5, 6, and an empty sheet
        /// gives 1 to 6.
        /// </summary>
        List<string> GetColumnHeadings()
        {
            List<string> hdgs = new List<string>();
            hdgs.Clear();
            int gridColumn = 0, order = 0;
            for (int i = 0; i < squares.Count; i++)
            {
                if (squares[i].inningNumber != gridColumn)
                {
                    gridColumn = squares[i].inningNumber;
                    order = squares[i].orderSpot;
                    hdgs.Add(gridColumn.ToString());
                }
                else if (squares[i].orderSpot == order)
                    hdgs.Add(gridColumn.ToString());
            }
            // Padding starts one past the last recorded inning. A sheet that reaches inning 6 or
            // later gets no padding.
            gridColumn++;
            for (; gridColumn < 7; gridColumn++)
                hdgs.Add(gridColumn.ToString());

            return hdgs;
        }
        /// <summary>
        /// Uses the same column rule as GetColumnHeadings, counting the squares up to and including
        /// squareIndex, and returns a 1-based column. The two must stay in step or squares land
        /// under the wrong heading.
        /// </summary>
        int GetGridColumn(int squareIndex)
        {
            int gridColumn = 0, inning = 0, order = 0;
            for (int i = 0; i < squares.Count && i <= squareIndex; i++)
            {
                if (squares[i].inningNumber != inning)
                {
                    inning = squares[i].inningNumber;
                    order = squares[i].orderSpot;
                    gridColumn++;

                }
                else if (squares[i].orderSpot == order)
                    gridColumn++;
            }
            return gridColumn;

        }

        /// <summary>
        /// Gives one line per at-bat for the player in that order spot, such as "3rd: &lt;result
        /// text&gt;, 2 RBI, scored", each ending in CRLF. Names must match exactly here, so a
        /// suffixed copy from FindPlayersInRow matches nothing.
        /// </summary>
        public string PlayerAtBatSummary(int nRow, RosterPlayer pl)
        {
            string res = "";
            for (int i = 0; i < squares.Count; i++)
            {
                // A player's squares are looked up only within the given order spot, so an
                // appearance in a different spot is not included.
                if (squares[i].orderSpot == nRow && squares[i].player.jerseyNumber == pl.jerseyNumber
                    && squares[i].player.playerName == pl.playerName)
                {
                    res += MainPage.ToOrdinal(squares[i].inningNumber) + ": ";
                    res += squares[i].textResult;
                    if (squares[i].nRBI > 0)
                        res += ", " + squares[i].nRBI.ToString() + " RBI";
                    if (squares[i].baseReached == MainPage.BasePosition.Home)
                        res += ", scored";
                    res += "\r\n";
                }
            }
            return res;
        }

        /// <summary>
        /// Adds up box-score totals for one player in one order spot, with every count starting at
        /// zero.
        /// </summary>
        void TallyForPlayer(int nRow, RosterPlayer pl, out int hit, out int ab, out int runs, out int rbi, out int walks, out int strikeouts)
        {
            hit = 0;
            ab = 0;
            runs = 0;
            rbi = 0;
            walks = 0;
            strikeouts = 0;
            for (int i = 0; i < squares.Count; i++)
            {
                // The name matches either exactly or, for a suffixed copy such as "Smith (3rd)",
                // by starting with the stored name followed by " (".
                if (squares[i].orderSpot == nRow && squares[i].player.jerseyNumber == pl.jerseyNumber
                    && (squares[i].player.playerName == pl.playerName || pl.playerName.StartsWith(squares[i].player.playerName + " (")))
                {
                    rbi += squares[i].nRBI;
                    // A run counts when the batter's square shows them reaching home.
                    if (squares[i].baseReached == MainPage.BasePosition.Home)
                        runs++;
                    if (squares[i].result == MainPage.PlayResult.Walk)
                        walks++;
                    // A dropped third strike counts as a strikeout as well as an at-bat.
                    if (squares[i].result == MainPage.PlayResult.KLooking || squares[i].result == MainPage.PlayResult.KSwinging
                        || squares[i].result == MainPage.PlayResult.DroppedThird)
                        strikeouts++;
                    if (squares[i].result == MainPage.PlayResult.Single || squares[i].result == MainPage.PlayResult.Double ||
                        squares[i].result == MainPage.PlayResult.Triple || squares[i].result == MainPage.PlayResult.Homerun)
                        hit++;
                    // An at-bat is any hit, out, dropped third, error, fielder's choice or
                    // strikeout. Walks and any other results count toward none of these.
                    if (squares[i].result == MainPage.PlayResult.Single || squares[i].result == MainPage.PlayResult.Double ||
                        squares[i].result == MainPage.PlayResult.Triple || squares[i].result == MainPage.PlayResult.Homerun ||
                        squares[i].result == MainPage.PlayResult.BatterOut || squares[i].result == MainPage.PlayResult.DroppedThird ||
                        squares[i].result == MainPage.PlayResult.Error || squares[i].result == MainPage.PlayResult.FieldersChoice ||
                        squares[i].result == MainPage.PlayResult.KLooking || squares[i].result == MainPage.PlayResult.KSwinging)
                        ab++;
                }
            }
        }
    }
}
