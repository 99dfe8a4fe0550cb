/*
 * Handles three popups on the scoring page: the runner-advance choices, the box score and
 * scoresheet viewer, and the start of the batter-out fielder entry. The runner-advance buttons
 * each pass a play result and a text suffix to playerMoving.moveToNewBase, then close through
 * RA_CloseThePopup, which re-enables the page that disableForPopups locked. The box score popup
 * switches between a text box score built by DisplayBoxScore and a scoresheet drawn on
 * boxScoresheetCanvas. Which buttons are visible doubles as the record of which sheet is on
 * screen, and the save handler reads it back. The batter-out buttons build a fielding sequence
 * such as "6-3" or "3U" in BO_Result, one fielder per click.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Tasks;
using System.IO.IsolatedStorage;
using System.IO;
using Microsoft.Xna.Framework.Media;

namespace ScoreHelper
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// The runner that the runner-advance handlers move; it must be set before
        /// RunnerAdvancePopup's buttons can be clicked, since each one calls it without a null
        /// check.
        /// </summary>
        public UIPlayer playerMoving;

        string loadAwayTeamFileName;
        string loadHomeTeamFileName;
        bool bNG_LoadHome_LastClicked;// indicates which team was visually chosen for alteration last

        public static Point ptHome;
        public static Point ptFirst;
        public static Point ptSecond;
        public static Point ptThird;
        public static Point ptOut;
        public static Point[] ptLimbo;
        public static Point ptFadeOut;
        public static Point ptRemove;

        Team AwayTeam;
        Team HomeTeam;
        /// <summary>
        /// Picks which team's scoresheet the scoresheet button shows first, and (inverted) which
        /// team's colour the batter-out fielder buttons take, since the team not batting is
        /// fielding.
        /// </summary>
        bool IsHomeTeamBatting;
        int nBalls;
        int nStrikes;
        bool bTeamsExist;
        bool bUnsavedChanges;
        int saveNumber;
        int highestSaveNumber;
        int gameLengthInnings;
        /// <summary>
        /// When false, viewSCMenuItem_Click refuses to open the box score popup.
        /// </summary>
        bool bAdvancedMode;
        PlayResult currentPlayResult;
        public string currentPlayText;
        public bool bFieldersChoice;
        public bool bBallInPlay;
        public bool bUserChoseBallInPlay;
        /// <summary>
        /// Read by DisplayBoxScore through ToBoxScore and drawn by the scoresheet buttons through
        /// ShowInCanvas.
        /// </summary>
        public ScoreSheet awayScoreSheet;
        public ScoreSheet homeScoreSheet;

        BitmapImage k_0;
        BitmapImage k_1;
        BitmapImage k_2;
        BitmapImage lk_0;
        BitmapImage lk_1;
        BitmapImage lk_2;
        BitmapImage b_0;
        BitmapImage b_1;
        BitmapImage b_2;
        BitmapImage b_3;
        BitmapImage lb_0;
        BitmapImage lb_1;
        BitmapImage lb_2;
        BitmapImage lb_3;

        /// <summary>
        /// Isolated storage used by boxScoreSaveSheetButton_Click to stage the JPEG before it is
        /// handed to the media library.
        /// </summary>
        IsolatedStorageFile storageObject;
        int nTutorialIndex;
        bool bEditingHomeTeam;
        int editingLineupSpot;
        int currentLineupSpot;
        int lineupScrollSteps;      // spots the lineup has scrolled so far in this drag
        bool bMouseManipulation;

        private void RunnerAdvancePopup_Opened(object sender, System.EventArgs e)
        {

        }

        // runner advances (steal)
        private void RA_SB_Button_Click(Object sender, RoutedEventArgs e)
        {
            // The suffix text is passed along with the result, so each button yields its own
            // wording, here " on stolen base".
            playerMoving.moveToNewBase(true, PlayResult.StolenBase, " on stolen base");
            RA_CloseThePopup();
        }

        // runner advances (pb)
        private void RA_PB_Button_Click(Object sender, RoutedEventArgs e)
        {
            playerMoving.moveToNewBase(true, PlayResult.PassedBall, " on passed ball");
            RA_CloseThePopup();
        }

        // runner advances (wp)
        private void RA_WP_Button_Click(Object sender, RoutedEventArgs e)
        {
            playerMoving.moveToNewBase(true, PlayResult.WildPitch, " on wild pitch");
            RA_CloseThePopup();
        }

        // runner advances (bk)
        private void RA_BK_Button_Click(Object sender, RoutedEventArgs e)
        {
            playerMoving.moveToNewBase(true, PlayResult.Balk, " on balk");
            RA_CloseThePopup();
        }

        // runner advances (error)
        
        private void RA_E_Button_Click(Object sender, RoutedEventArgs e)
        {
            // Unlike the other advance buttons, this one makes no moveToNewBase call; it opens
            // ErrorPopup in its place and still closes this popup.
            ErrorPopup.IsOpen = true;
            RA_CloseThePopup();
        }

        // runner advances (batter 1st)
        private void RA_BP_Button_Click(Object sender, RoutedEventArgs e)
        {
            playerMoving.moveToNewBase(true, PlayResult.BallInPlay, "");
            RA_CloseThePopup();
        }

        // runner advance (cancel)
        private void RA_Cancel_Button_Click(Object sender, RoutedEventArgs e)
        {
            // Cancel passes false where every other move passes true, with PlayResult.None and
            // empty text.
            playerMoving.moveToNewBase(false, PlayResult.None, "");
            RA_CloseThePopup();
        }

        /// <summary>
        /// Shared close path for every runner-advance button: re-enables the page controls, then
        /// hides the popup.
        /// </summary>
        void RA_CloseThePopup()
        {
            enableAfterPopups();
            RunnerAdvancePopup.IsOpen = false;
        }

        /* Box Score Methods */
        
        // open box score panel
        private void viewSCMenuItem_Click(object sender, EventArgs e)
        {
            // In Easy Mode only a message is shown; the page is not disabled, so nothing needs
            // re-enabling afterwards.
            if (!bAdvancedMode)
            {
                MessageBox.Show("Scoresheets and Boxscores are not available in Easy Mode.",
                                "Easy Mode",
                                MessageBoxButton.OK);
            }
            else
            {
                // Disable the page first; boxScoreCloseButton_Click undoes this with
                // enableAfterPopups when the popup closes.
                disableForPopups();
                BoxScorePopup.IsOpen = true;
            }
        }

        // close box score panel
        private void boxScoreCloseButton_Click(object sender, RoutedEventArgs e)
        {
            enableAfterPopups();
            BoxScorePopup.IsOpen = false;
        }

        // show away scoresheet
        private void boxScoreAwaySheetButton_Click(object sender, RoutedEventArgs e)
        {
            boxSCTitle.Text = AwayTeam.teamName;
            boxScoreSV_Sheet.Visibility = Visibility.Visible;
            boxScoreSV_BoxScore.Visibility = Visibility.Collapsed;
            boxScoreTextBlock.Text = "";

            // The heading takes today's date at draw time and reads "Away: date at Home"; the home
            // sheet uses "vs" instead.
            awayScoreSheet.ShowInCanvas(boxScoresheetCanvas, AwayTeam, AwayTeam.teamName + ": " + DateTime.Now.ToShortDateString() + " at " + HomeTeam.teamName);

            boxScoreSV_Sheet.ScrollToLeft();
            boxScoreSV_Sheet.ScrollToTop();

            // Email is only offered for the text box score, whose text this handler has just
            // cleared.
            boxScoreEmailButton.Visibility = Visibility.Collapsed;
            
            boxScoreSaveSheetButton.Visibility = Visibility.Visible;
            // Showing the home button while hiding the away one marks the away sheet as on screen;
            // boxScoreSaveSheetButton_Click relies on this to pick the file name.
            boxScoreHomeSheetButton.Visibility = Visibility.Visible;
            boxScoreAwaySheetButton.Visibility = Visibility.Collapsed;
        }

        // show home score sheet
        private void boxScoreHomeSheetButton_Click(object sender, RoutedEventArgs e)
        {
            boxSCTitle.Text = HomeTeam.teamName;
            boxScoreSV_Sheet.Visibility = Visibility.Visible;
            boxScoreSV_BoxScore.Visibility = Visibility.Collapsed;

            homeScoreSheet.ShowInCanvas(boxScoresheetCanvas, HomeTeam, HomeTeam.teamName + ": " + DateTime.Now.ToShortDateString() + " vs " + AwayTeam.teamName);

            boxScoreSV_Sheet.ScrollToLeft();
            boxScoreSV_Sheet.ScrollToTop();

            boxScoreEmailButton.Visibility = Visibility.Collapsed;

            boxScoreSaveSheetButton.Visibility = Visibility.Visible;
            boxScoreHomeSheetButton.Visibility = Visibility.Collapsed;
            boxScoreAwaySheetButton.Visibility = Visibility.Visible;
        }

        // show box score
        private void boxScoreSheetButton_Click(object sender, RoutedEventArgs e)
        {
            boxSCTitle.Text = "Box Score";
            boxScoreSV_Sheet.Visibility = Visibility.Collapsed;
            boxScoreSV_BoxScore.Visibility = Visibility.Visible;

            boxScoreEmailButton.Visibility = Visibility.Visible;

            boxScoreSaveSheetButton.Visibility = Visibility.Collapsed;
            boxScoreAwaySheetButton.Visibility = Visibility.Collapsed;
            boxScoreHomeSheetButton.Visibility = Visibility.Collapsed;

            boxScoreScoreSheetButton.Visibility = Visibility.Visible;
            boxScoresButton.Visibility = Visibility.Collapsed;

            // Rebuilds the text each time, so the box score reflects the scoresheets as they are
            // now.
            DisplayBoxScore();
        }

        // sets up the Box Score Popup when it opens
        private void BoxScorePopup_Opened(object sender, System.EventArgs e)
        {
            boxSCTitle.Text = "Box Score";
            boxScoreSV_Sheet.Visibility = Visibility.Collapsed;
            boxScoreSV_BoxScore.Visibility = Visibility.Visible;

            boxScoreEmailButton.Visibility = Visibility.Visible;
            boxScoreSaveSheetButton.Visibility = Visibility.Collapsed;

            boxScoreAwaySheetButton.Visibility = Visibility.Collapsed;
            boxScoreHomeSheetButton.Visibility = Visibility.Collapsed;

            boxScoreScoreSheetButton.Visibility = Visibility.Visible;
            boxScoresButton.Visibility = Visibility.Collapsed;

            DisplayBoxScore();
        }

        /// <summary>
        /// Shows the batting team's sheet first. Both sheet buttons are made visible here, and the
        /// handler called next hides the one for the sheet it draws.
        /// </summary>
        private void boxScoreScoreSheetButton_Click(object sender, RoutedEventArgs e)
        {
            boxScoreAwaySheetButton.Visibility = Visibility.Visible;
            boxScoreHomeSheetButton.Visibility = Visibility.Visible;
            boxScoreScoreSheetButton.Visibility = Visibility.Collapsed;
            boxScoresButton.Visibility = Visibility.Visible;

            if (IsHomeTeamBatting)
            {
                boxScoreHomeSheetButton_Click(sender, e);
                
            }
            else
            {
                boxScoreAwaySheetButton_Click(sender, e);
            }
        }

        /// <summary>
        /// Renders the canvas now on screen to a JPEG in isolated storage, reopens it for reading
        /// and passes the stream to MediaLibrary.SavePicture. Any failure shows one error message,
        /// and the finally block closes the scratch file.
        /// </summary>
        private void boxScoreSaveSheetButton_Click(object sender, RoutedEventArgs e)
        {
            string filename = "TempJPEG";
            IsolatedStorageFileStream tempJPEG = null;

            try
            {
                // Removes the file left by an earlier save, so CreateFile starts from an empty
                // file.
                if (storageObject.FileExists(filename))
                {
                    storageObject.DeleteFile(filename);
                }

                tempJPEG = storageObject.CreateFile(filename);

                // Captures the scoresheet canvas as it is drawn now, at its own pixel size.
                WriteableBitmap wb = new WriteableBitmap(boxScoresheetCanvas, null);
                // Orientation 0 and JPEG quality 85.
                wb.SaveJpeg(tempJPEG, wb.PixelWidth, wb.PixelHeight, 0, 85);
                tempJPEG.Close();

                // Reopened read-only because SavePicture reads the picture from a stream.
                tempJPEG = storageObject.OpenFile(filename, FileMode.Open, FileAccess.Read);

                MediaLibrary library = new MediaLibrary();
                
                string sheetName;

                // A visible home button means the away sheet is showing (see
                // boxScoreAwaySheetButton_Click), so the file is named after the away team;
                // otherwise it is named after the home team.
                if (boxScoreHomeSheetButton.Visibility == Visibility.Visible)
                {
                    // Slashes in the short date become dots so they don't act as path separators
                    // in the picture name.
                    sheetName = AwayTeam.teamName + "_" + DateTime.Now.ToShortDateString().Replace('/', '.') + ".jpg";
                }
                else
                {
                    sheetName = HomeTeam.teamName + "_" + DateTime.Now.ToShortDateString().Replace('/', '.') + ".jpg";
                }

                library.SavePicture(sheetName, tempJPEG);
                tempJPEG.Close();
                MessageBox.Show("A copy of this scoresheet has been stored in the Saved Pictures album on your phone.");
            }
            catch
            {
                MessageBox.Show("An error occured while trying to save scoresheet.", "Error", MessageBoxButton.OK);
            }
            finally
            {
                // A save that failed part way still closes the scratch file, so the next save can
                // delete it.
                if (tempJPEG != null)
                    tempJPEG.Close();
            }
        }

        /// <summary>
        /// Sends the text box score that DisplayBoxScore last wrote, with an "Away at Home, date"
        /// subject; the email button is only visible in the box score view.
        /// </summary>
        private void boxScoreEmailButton_Click(object sender, RoutedEventArgs e)
        {
            EmailComposeTask mailTask = new EmailComposeTask();

            mailTask.Body = boxScoreTextBlock.Text;
            mailTask.Subject = AwayTeam.teamName + " at " + HomeTeam.teamName + ", " + System.DateTime.Now.ToShortDateString();
            mailTask.Show();
        }

        /// <summary>
        /// Writes the away block, then a blank line, then the home block. Each block is a team-name
        /// header followed by one line per '|'-separated field of ToBoxScore. For example "AB R H|4
        /// 1 2" becomes two lines, and a trailing '|' would add an empty line.
        /// </summary>
        private void DisplayBoxScore()
        {
            boxScoreSV_BoxScore.ScrollToTop();
            boxScoreSV_BoxScore.ScrollToLeft();

            // Assigning rather than appending clears any earlier box score before the rebuild.
            boxScoreTextBlock.Text = AwayTeam.teamName + ":" + "\r\n";

            string boxScoreString = awayScoreSheet.ToBoxScore();

            //Split the strings into lines
            string[] splitBoxScore = boxScoreString.Split('|');

            for (int i = 0; i < splitBoxScore.Length; i++)
            {
                boxScoreTextBlock.Text += splitBoxScore[i] + "\r\n";
            }

            boxScoreTextBlock.Text += "\r\n";
            boxScoreTextBlock.Text += HomeTeam.teamName + ":" + "\r\n";

            boxScoreString = homeScoreSheet.ToBoxScore();

            //Split the strings into lines
            splitBoxScore = boxScoreString.Split('|');

            for (int i = 0; i < splitBoxScore.Length; i++)
            {
                boxScoreTextBlock.Text += splitBoxScore[i] + "\r\n";
            }
        }

        /* Batter Out Methods */

        private void BatterOutPopup_Opened(System.Object sender, System.EventArgs e)
        {
            // All nine fielder buttons start enabled; each fielder click then disables only its
            // own button.
            BO_1.IsEnabled = true;
            BO_2.IsEnabled = true;
            BO_3.IsEnabled = true;
            BO_4.IsEnabled = true;
            BO_5.IsEnabled = true;
            BO_6.IsEnabled = true;
            BO_7.IsEnabled = true;
            BO_8.IsEnabled = true;
            BO_9.IsEnabled = true;

            Brush teamColor, fontColor;
            // Buttons take the fielding team's colour, with ContrastColor choosing a readable text
            // colour for it.
            if (IsHomeTeamBatting)
            {
                teamColor = AwayTeam.teamColor;
                fontColor = ContrastColor(AwayTeam.teamColor);
            }
            else
            {
                teamColor = HomeTeam.teamColor;
                fontColor = ContrastColor(HomeTeam.teamColor);
            }

            BO_SAC_CheckBox.IsChecked = false;
            BO_SAC_CheckBox.IsEnabled = true;

            // The out count is read back from the on-screen text rather than kept in a field.
            int currOuts = Convert.ToInt32(OutsUI.Text);

            // batter cannot be a sac bunt if there are any runners or if there are two outs.
            if (currOuts == 2 || (RunnerAt(BasePosition.First) == null && RunnerAt(BasePosition.Second) == null && RunnerAt(BasePosition.Third) == null))
            {
                BO_SAC_CheckBox.Visibility = Visibility.Collapsed;
            }
            else
            {
                BO_SAC_CheckBox.Visibility = Visibility.Visible;
            }

            BO_1.Background = teamColor;
            BO_2.Background = teamColor;
            BO_3.Background = teamColor;
            BO_4.Background = teamColor;
            BO_5.Background = teamColor;
            BO_6.Background = teamColor;
            BO_7.Background = teamColor;
            BO_8.Background = teamColor;
            BO_9.Background = teamColor;

            BO_1.Foreground = fontColor;
            BO_2.Foreground = fontColor;
            BO_3.Foreground = fontColor;
            BO_4.Foreground = fontColor;
            BO_5.Foreground = fontColor;
            BO_6.Foreground = fontColor;
            BO_7.Foreground = fontColor;
            BO_8.Foreground = fontColor;
            BO_9.Foreground = fontColor;

            // Each out starts as a ground out.
            BO_Ground_RadioButton.IsChecked = true;

            // OK stays disabled until at least one fielder has been chosen, since BO_Result starts
            // empty.
            BO_OK_Button.IsEnabled = false;

            BO_Result.Text = "";
        }

        /// <summary>
        /// Appends the pitcher to the fielding sequence. Disabling only this button stops the same
        /// fielder being entered twice in a row, though it can come back later in the sequence.
        /// </summary>
        private void BO_1_Click(System.Object sender, RoutedEventArgs e)
        {
            BO_1.IsEnabled = false;
            BO_2.IsEnabled = true;
            BO_3.IsEnabled = true;
            BO_4.IsEnabled = true;
            BO_5.IsEnabled = true;
            BO_6.IsEnabled = true;
            BO_7.IsEnabled = true;
            BO_8.IsEnabled = true;
            BO_9.IsEnabled = true;

            // The length check guards the index below when this is the first fielder chosen.
            if (BO_Result.Text.Length > 0)
            {
                // A trailing 'U' is dropped first so the next fielder follows the digit before it.
                // For example "3U" then pitcher gives "3", then "3-1".
                if (BO_Result.Text[BO_Result.Text.Length - 1] == 'U') //Remove the 'unassisted play' U
                {
                    BO_Result.Text = BO_Result.Text.Substring(0, BO_Result.Text.Length - 1);
                }

                // A dash goes in only after a digit, so the first fielder gets none.
                if (BO_Result.Text[BO_Result.Text.Length - 1] >= '0' && BO_Result.Text[BO_Result.Text.Length - 1] <= '9') // add a dash if a fielder was put in already
                {
                    BO_Result.Text += "-";
                }
            }
            BO_Result.Text += "1";

            // "1" or "3" alone gets a 'U' for an unassisted out, so the OK button at that point
            // records "1U" or "3U". Because "1" was just appended, only the "1" case can match
            // here.
            if (BO_Result.Text == "3" || BO_Result.Text == "1") // put a 'U' after 1 or 3 for a 3U or 1U optional place to fill in the following fielder
            {
                BO_Result.Text += "U";
            }

            BO_OK_Button.IsEnabled = true;
        }

        /// <summary>
        /// Same steps as BO_1_Click for the catcher, except the result never gets a 'U', since the
        /// unassisted mark is only added after a lone 1 or 3. For example "3U" then catcher gives
        /// "3-2".
        /// </summary>
        private void BO_2_Click(System.Object sender, RoutedEventArgs e)
        {
            BO_1.IsEnabled = true;
            BO_2.IsEnabled = false;
            BO_3.IsEnabled = true;
            BO_4.IsEnabled = true;
            BO_5.IsEnabled = true;
            BO_6.IsEnabled = true;
            BO_7.IsEnabled = true;
            BO_8.IsEnabled = true;
            BO_9.IsEnabled = true;

            if (BO_Result.Text.Length > 0)
            {
                if (BO_Result.Text[BO_Result.Text.Length - 1] == 'U') //Remove the 'unassisted play' U
                {
                    BO_Result.Text = BO_Result.Text.Substring(0, BO_Result.Text.Length - 1);
                }

                if (BO_Result.Text[BO_Result.Text.Length - 1] >= '0' && BO_Result.Text[BO_Result.Text.Length - 1] <= '9') // add a dash if a fielder was put in already
                {
                    BO_Result.Text += "-";
                }
            }

            BO_Result.Text += "2";
            BO_OK_Button.IsEnabled = true;
        }
    }
}
