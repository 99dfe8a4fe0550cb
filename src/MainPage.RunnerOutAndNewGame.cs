/*
 * Handles the runner-out popup choices and the setup and start of a new game, along with the
 * page's constructor and Loaded handler. Each runner-out button passes its choice to
 * playerMoving.moveToNewBase and then closes the popup, re-enabling the page. NewGame opens the
 * new-game popup when teams already exist; otherwise it resets the teams, starts a game at once
 * and shows a welcome message. In the popup, the two load buttons record which side the next
 * LoadTeamPopup choice is for, and newGameLoadTeam previews that choice. The OK button saves and
 * loads teams before doNewGameWork resets the scoreboard, score sheets and batting orders, then
 * saves and reloads state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Shell;
using Microsoft.Phone;
using Microsoft.Xna.Framework;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Tasks;

namespace ScoreHelper
{
    public partial class MainPage : PhoneApplicationPage
    {
        private void RunnerOutPopup_Opened(object sender, EventArgs e)
        {

        }

        private void RO_CS_Button_Click(object sender, RoutedEventArgs e)
        {
            // Caught stealing and picked off both send true with PlayResult.RunnerOut and differ
            // only in the text, which begins with a comma and a space.
            playerMoving.moveToNewBase(true, PlayResult.RunnerOut, ", caught stealing");           
            RO_CloseThePopup();
        }

        private void RO_PO_Button_Click(object sender, RoutedEventArgs e)
        {
            playerMoving.moveToNewBase(true, PlayResult.RunnerOut, ", picked off");
            RO_CloseThePopup();
        }

        private void RO_BP_Button_Click(object sender, RoutedEventArgs e)
        {
            // The ball-in-play choice also sends true, but with PlayResult.BallInPlay and empty
            // text.
            playerMoving.moveToNewBase(true, PlayResult.BallInPlay, "");
            RO_CloseThePopup();
        }

        private void RO_Cancel_Button_Click(object sender, RoutedEventArgs e)
        {
            // Cancel still goes through moveToNewBase, passing false and PlayResult.None, rather
            // than only closing the popup.
            playerMoving.moveToNewBase(false, PlayResult.None, "");
            RO_CloseThePopup();
        }

        private void RO_CloseThePopup()
        {
            // Undoes the disableForPopups call made when a popup is opened.
            enableAfterPopups();
            RunnerOutPopup.IsOpen = false;
        }

        private void NewGame()
        {
            // The license object is only consulted on the first-use path below.
            LicenseInformation license_info = new LicenseInformation();
            string s;

            // With teams present, the user picks teams in the popup, and Cancel is enabled so they
            // can keep the current game.
            if(bTeamsExist == true)
            {
                newGameCancelButton.IsEnabled = true;
                disableForPopups();
                NewGamePopup.IsOpen = true;
                return;
            }

            // With no teams yet, Cancel is disabled, both teams are reset and a game starts
            // without the popup.
            newGameCancelButton.IsEnabled = false;
            ResetTeams(true, true);
            doNewGameWork();

            s = "";
            // On a trial license, the trial notice is placed before the welcome text.
            if(license_info.IsTrial() == true)
            {
                s = "** Trial Version: **\r\nYou may score one game for free.\r\n\r\n";
            }
            s = s + "It looks like this is the first time you've used this app. Please take a look at the following brief tutorial.";
            // The tutorial starts only when the message box returns OK.
            if (MessageBox.Show(s, "Welcome!", MessageBoxButton.OK) == MessageBoxResult.OK)
            {
                do_Tutorial();
            }
        }

        private void newGameLoadAwayTeam_Click(object sender, RoutedEventArgs e)
        {
            // newGameLoadTeam reads this flag to decide whether the file picked in LoadTeamPopup
            // belongs to the home side or the away side.
            bNG_LoadHome_LastClicked = false;
            LoadTeamPopup.IsOpen = true;
        }

        private void newGameLoadHomeTeam_Click(object sender, RoutedEventArgs e)
        {
            bNG_LoadHome_LastClicked = true;
            LoadTeamPopup.IsOpen = true;
        }
        
        private void newGameLoadTeam(string teamFileName)
        {
            Brush b;
            string name;

            // The generic-team file name skips LoadTeamNameAndColor. Its preview uses a fixed
            // color: red for home and blue for away.
            if (teamFileName == "team_[Load Generic Team].bin")
            {
               if (bNG_LoadHome_LastClicked == true)
                {
                    loadHomeTeamFileName = teamFileName;
                    homeTeamDisplay.Content = "Home (generic)";
                    homeTeamDisplay.Background = new SolidColorBrush(Colors.Red);
                    homeTeamDisplay.Foreground = ContrastColor(homeTeamDisplay.Background);
                }
                else
                {
                    loadAwayTeamFileName = teamFileName;
                    awayTeamDisplay.Content = "Away (generic)";
                    awayTeamDisplay.Background = new SolidColorBrush(Colors.Blue);
                    awayTeamDisplay.Foreground = ContrastColor(awayTeamDisplay.Background);
                }

                return;
            }
            
            // If the name and color cannot be read, nothing changes, and the side keeps the file
            // name and preview it had before.
            if(LoadTeamNameAndColor(teamFileName, out name, out b) == false)
            {
                return;
            }

            if (bNG_LoadHome_LastClicked == true)
            {
                loadHomeTeamFileName = teamFileName;
                 homeTeamDisplay.Content = name;
                homeTeamDisplay.Background = b;
                homeTeamDisplay.Foreground = ContrastColor(b);
            }
            else
            {
                loadAwayTeamFileName = teamFileName;
                awayTeamDisplay.Content = name;
                awayTeamDisplay.Background = b;
                awayTeamDisplay.Foreground = ContrastColor(b);
            }
        }
        
        /// <summary>
        /// The chosen file names and checkbox states are left as they are, but NewGamePopup_Opened
        /// clears them the next time the popup opens.
        /// </summary>
        private void newGameCancelButton_Click(object sender, RoutedEventArgs e)
        {
            enableAfterPopups();
            NewGamePopup.IsOpen = false;
        }
        
        private void newGameOKButton_Click(object sender, RoutedEventArgs e)
        {
            LicenseInformation license_info = new LicenseInformation();

            // A trial license blocks a new game from the popup before any team is saved or loaded.
            if (license_info.IsTrial() == true)
            {
                MessageBox.Show("You have already used your free trial.  Please purchase this application to start a new game.  You can visit the Marketplace by clicking the 'Buy App' button in the options menu.",
                    "Free Trial Over", MessageBoxButton.OK);
                return;
            }

            // Saves happen before loads, so the current teams are written out before a loaded team
            // replaces them.
            if (saveAwayTeamCheckBox.IsChecked == true)
            {
                SaveTeam(false);
            }

            if (saveHomeTeamCheckBox.IsChecked == true)
            {
                SaveTeam(true);
            }
            
            // An empty file name means no team was picked for this side, so the current away team
            // is kept.
            if(loadAwayTeamFileName.Length > 0)
            {
                // If loading fails, the generic team file is loaded instead, and the result of
                // that second call is not checked.
                if (LoadTeam(false, loadAwayTeamFileName) == false)
                {
                    MessageBox.Show("Team '" + (string)awayTeamDisplay.Content + "' could not be loaded. A generic team and lineup will be used instead.", "Error", MessageBoxButton.OK);
                    LoadTeam(false, "team_[Load Generic Team].bin");
                }
            }

            // The same logic as the away team, applied to the home side.
            if (loadHomeTeamFileName.Length > 0)
            {
                if (LoadTeam(true, loadHomeTeamFileName) == false)
                {
                    MessageBox.Show("Team '" + (string)homeTeamDisplay.Content + "' could not be loaded. A generic team and lineup will be used instead.", "Error", MessageBoxButton.OK);
                    LoadTeam(true, "team_[Load Generic Team].bin");
                }
            }

            doNewGameWork();
        }

        /// <summary>
        /// Each opening shows the current teams and clears the save checkboxes and load choices, so
        /// selections from a cancelled popup do not carry over.
        /// </summary>
        private void NewGamePopup_Opened(object sender, EventArgs e)
        {
            awayTeamDisplay.Background = AwayTeam.teamColor;
            awayTeamDisplay.Foreground =  ContrastColor(AwayTeam.teamColor);
            awayTeamDisplay.Content = AwayTeam.teamName;

            homeTeamDisplay.Background = HomeTeam.teamColor;
            homeTeamDisplay.Foreground = ContrastColor(HomeTeam.teamColor);
            homeTeamDisplay.Content = HomeTeam.teamName;

            saveAwayTeamCheckBox.IsChecked = false;
            saveHomeTeamCheckBox.IsChecked = false;

            loadAwayTeamFileName = "";
            loadHomeTeamFileName = "";
        }

        
        /// <summary>
        /// Also closes the new-game popup and re-enables the page, which covers both the popup path
        /// and the direct path from NewGame.
        /// </summary>
        private void doNewGameWork()
        {
            enableAfterPopups();
            NewGamePopup.IsOpen = false;

            // Both save counters go back to -1 for the new game.
            saveNumber = -1;
            highestSaveNumber = -1;

            HomeScoreUI.Text = "0";
            AwayScoreUI.Text = "0";
            AwayTeamUI.Text = AwayTeam.teamName;
            HomeTeamUI.Text = HomeTeam.teamName;
            InningUI.Text = "Starting";
            
            doNewInningWork();

            // Fresh score sheets and reset batting orders come after doNewInningWork and before
            // NewBatter picks the first batter.
            homeScoreSheet = new ScoreSheet();
            awayScoreSheet = new ScoreSheet();
            HomeTeam.ResetOrder();
            AwayTeam.ResetOrder();

            NewBatter();

            // The fresh game is written with SaveState and then read back with LoadState.
            SaveState(true);
            LoadState(true);
        }

        public MainPage()
        {
            InitializeComponent();
            // Fixed pixel positions for home plate, the three bases and the out spot, and three
            // limbo spots are used for the runner markers.
            ptHome = new Point(139, 253);
            ptFirst = new Point(239, 138);
            ptSecond = new Point(139, 40);
            ptThird = new Point(30, 138);
            ptOut = new Point(280, 290);
            ptLimbo = new Point[3];
            ptLimbo[0] = new Point(37, 230);
            ptLimbo[1] = new Point(7, 285);
            ptLimbo[2] = new Point(67, 285);
            ptFadeOut = new Point(5555, 5555);
            ptRemove = new Point(7777, 7777);

            Uri uri;
            // Each image is created only if Uri.TryCreate succeeds; otherwise its field is left
            // unassigned. There are four ball images and three strike images, and each has an _inv
            // variant.
            if (Uri.TryCreate("Balls0.png", UriKind.RelativeOrAbsolute, out uri))
            {
                b_0 = new BitmapImage(uri);
            }

            if (Uri.TryCreate("Balls1.png", UriKind.RelativeOrAbsolute, out uri))
            {
                b_1 = new BitmapImage(uri);
            }

            if (Uri.TryCreate("Balls2.png", UriKind.RelativeOrAbsolute, out uri))
            {
                b_2 = new BitmapImage(uri);
            }

            if (Uri.TryCreate("Balls3.png", UriKind.RelativeOrAbsolute, out uri))
            {
                b_3 = new BitmapImage(uri);
            }


            if (Uri.TryCreate("Balls0_inv.png", UriKind.RelativeOrAbsolute, out uri))
            {
                lb_0 = new BitmapImage(uri);
            }

            if (Uri.TryCreate("Balls1_inv.png", UriKind.RelativeOrAbsolute, out uri))
            {
                lb_1 = new BitmapImage(uri);
            }

            if (Uri.TryCreate("Balls2_inv.png", UriKind.RelativeOrAbsolute, out uri))
            {
                lb_2 = new BitmapImage(uri);
            }

            if (Uri.TryCreate("Balls3_inv.png", UriKind.RelativeOrAbsolute, out uri))
            {
                lb_3 = new BitmapImage(uri);
            }


            if (Uri.TryCreate("Strikes0.png", UriKind.RelativeOrAbsolute, out uri))
            {
                k_0 = new BitmapImage(uri);
            }

            if (Uri.TryCreate("Strikes1.png", UriKind.RelativeOrAbsolute, out uri))
            {
                k_1 = new BitmapImage(uri);
            }

            if (Uri.TryCreate("Strikes2.png", UriKind.RelativeOrAbsolute, out uri))
            {
                k_2 = new BitmapImage(uri);
            }

            if (Uri.TryCreate("Strikes0_inv.png", UriKind.RelativeOrAbsolute, out uri))
            {
                lk_0 = new BitmapImage(uri);
            }

            if (Uri.TryCreate("Strikes1_inv.png", UriKind.RelativeOrAbsolute, out uri))
            {
                lk_1 = new BitmapImage(uri);
            }

            if (Uri.TryCreate("Strikes2_inv.png", UriKind.RelativeOrAbsolute, out uri))
            {
                lk_2 = new BitmapImage(uri);
            }

            // Both text boxes take the same style from the application's resources.
            PlayerNumber.Style = (Style)Application.Current.Resources["TextBoxStyleColorFlexible"];
            PlayerInfo.Style = (Style)Application.Current.Resources["TextBoxStyleColorFlexible"];
            // The isolated storage store for the application is obtained once, in the constructor.
            storageObject = IsolatedStorageFile.GetUserStoreForApplication();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Options are loaded before the game state.
            LoadOptions();
            
            // New score sheets are created on every page load, before LoadState(true) runs.
            homeScoreSheet = new ScoreSheet();
            awayScoreSheet = new ScoreSheet();

            LoadState(true);
        }
    }
}
