/*
 * Handles the phone's back key, the tutorial pages, the popup that asks why the batter advanced,
 * and the roster editor popup, all as part of the main page. The back key closes whichever popup
 * is open through that popup's own cancel, no or close handler, so each way of closing follows the
 * same path. Opening a popup is paired with disableForPopups and closing it with
 * enableAfterPopups. The tutorial keeps its page in nTutorialIndex, and the batter popup finishes
 * the move held in playerMoving. The roster editor shares bEditingHomeTeam, currentLineupSpot,
 * editingLineupSpot, lineupScrollSteps and bMouseManipulation across its handlers, redrawing
 * through updateEditPopupState after each change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ScoreHelper
{
    public partial class MainPage : PhoneApplicationPage
    {
        #region Back button handler
        /// <summary>
        /// The popups are checked in a fixed order, and only the first open one is closed on each
        /// press. If several are open at once, later presses close the rest in turn. Setting
        /// e.Cancel to true keeps the page from navigating back while a popup was showing.
        /// </summary>
        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (LoadTeamPopup.IsOpen)
            {
                // A new RoutedEventArgs is built because these handlers take routed arguments,
                // while the back key supplies CancelEventArgs.
                loadTeamCancelButton_Click(sender, new RoutedEventArgs());
                e.Cancel = true;
            }
            else if (TeamEditPopup.IsOpen)
            {
                closeEditPopupButton_Click(sender, new RoutedEventArgs());
                e.Cancel = true;
            }
            else if (OptionsPopup.IsOpen)
            {
                optionsCloseButton_Click(sender, new RoutedEventArgs());
                e.Cancel = true;
            }
            else if (TutorialPopup.IsOpen)
            {
                closeTutorialButton_Click(sender, new RoutedEventArgs());
                e.Cancel = true;
            }
            else if (BallPopup.IsOpen)
            {
                // For the walk prompt, the back key counts as answering no.
                walkNoButton_Click(sender, new RoutedEventArgs());
                e.Cancel = true;
            }
            else if (StrikePopup.IsOpen || AdvancedModeStrikePopup.IsOpen)
            {
                // The basic strike popup and the advanced-mode strike popup both close through the
                // same strikeout-no handler.
                strikeoutNoButton_Click(sender, new RoutedEventArgs());
                e.Cancel = true;
            }
            else if (HomerPopup.IsOpen)
            {
                homerNoButton_Click(sender, new RoutedEventArgs());
                e.Cancel = true;
            }
            else if (NewInningPopup.IsOpen)
            {
                // The new-inning popup is closed through its OK handler, so pressing back acts as
                // if OK had been tapped.
                newInningOKButton_Click(sender, new RoutedEventArgs());
                e.Cancel = true;
            }
            else if (NewGamePopup.IsOpen)
            {
                newGameCancelButton_Click(sender, new RoutedEventArgs());
                e.Cancel = true;
            }
            else if (ErrorPopup.IsOpen)
            {
                ER_Cancel_Button_Click(sender, new RoutedEventArgs());
                e.Cancel = true;
            }
            else if (RunnerAdvancePopup.IsOpen)
            {
                RA_Cancel_Button_Click(sender, new RoutedEventArgs());
                e.Cancel = true;
            }
            else if (BatterAdvancePopup.IsOpen)
            {
                BA_Cancel_Button_Click(sender, new RoutedEventArgs());
                e.Cancel = true;
            }
            else if (RunnerOutPopup.IsOpen)
            {
                RO_Cancel_Button_Click(sender, new RoutedEventArgs());
                e.Cancel = true;
            }
            else if (BatterOutPopup.IsOpen)
            {
                BO_Cancel_Button_Click(sender, new RoutedEventArgs());
                e.Cancel = true;
            }
            else if (BoxScorePopup.IsOpen)
            {
                boxScoreCloseButton_Click(sender, new RoutedEventArgs());
                e.Cancel = true;
            }
            else
            {
                // No popup is open, so the back press falls through to the page's default back
                // navigation.
                e.Cancel = false;
            }
        }
        #endregion

        #region Tutorial

        private void ApplicationBarMenuItem_Tutorial_Click(object sender, EventArgs e)
        {
            do_Tutorial();
        }
        /// <summary>
        /// The tutorial always restarts at page 0, whichever page was last viewed.
        /// </summary>
        private void do_Tutorial()
        {
            // Page input is disabled before the popup opens, and closeTutorialButton_Click
            // re-enables it. The two calls must stay paired.
            disableForPopups();

            nTutorialIndex = 0;
            // The page is drawn before the popup is shown, so the previous run's last page never
            // flashes on screen.
            updateTutorialPage();
            TutorialPopup.IsOpen = true;
        }

        private void backTutorialButton_Click(object sender, RoutedEventArgs e)
        {
            // The index cannot go below 0. The page is redrawn even when the index did not move,
            // which keeps the buttons in step with the index.
            if (nTutorialIndex > 0)
                nTutorialIndex--;
            updateTutorialPage();
        }

        private void nextTutorialButton_Click(object sender, RoutedEventArgs e)
        {
            // The highest valid index is nTutorialMax - 1. For example, if nTutorialMax were 11,
            // Next would stop at index 10.
            if (nTutorialIndex < (nTutorialMax-1))
                nTutorialIndex++;
            updateTutorialPage();
        }

        private void closeTutorialButton_Click(object sender, RoutedEventArgs e)
        {
            enableAfterPopups();
            // enableAfterPopups runs before the popup closes. The back key also reaches this
            // method when the tutorial is open.
            TutorialPopup.IsOpen = false;
        }

        /// <summary>
        /// These are the same bounds that the back and next handlers check. A button is disabled
        /// exactly when pressing it would leave the index unchanged.
        /// </summary>
        private void updateTutorialButtons()
        {
            if (nTutorialIndex > 0)
                backTutorialButton.IsEnabled = true;
            else
                backTutorialButton.IsEnabled = false;
            if (nTutorialIndex < (nTutorialMax-1))
                nextTutorialButton.IsEnabled = true;
            else
                nextTutorialButton.IsEnabled = false;
        }


        /// <summary>
        /// The buttons are refreshed first. Then the branch matching nTutorialIndex sets the
        /// picture, heading and caption. Each branch is a separate if, and a given index matches at
        /// most one of them. The image file numbers do not follow the page order: page 4 shows
        /// tutorial_5 and page 10 shows tutorial_6.
        /// </summary>
        private void updateTutorialPage()
        {
            updateTutorialButtons();


            if (nTutorialIndex == 0) // Greeting
            {
                // Each visit builds a new ImageBrush from a relative resource URI and assigns it
                // as the canvas background, replacing the previous page's brush.
                ImageBrush img = new ImageBrush();
                img.ImageSource = new BitmapImage(new Uri("/Background.png", UriKind.Relative));
                tutorialImageCanvas.Background = img;
                tutorialHeading.Text = "Welcome!";
                tutorialCaption.Text = "ScoreKeeper is designed to make it easy to keep score at a baseball or softball game, without having to be an expert at score keeping.  ScoreKeeper also allows you to score a game \"on the fly\", without knowing the lineups in advance, or even how many players are in each lineup. ";
            }
            if (nTutorialIndex == 1) // Moving players
            {
                ImageBrush img = new ImageBrush();
                img.ImageSource = new BitmapImage(new Uri("/tutorial_0.png", UriKind.Relative));
                tutorialImageCanvas.Background = img;
                tutorialHeading.Text = "Moving Players";
                tutorialCaption.Text = "Drag players to move them from base to base, or to 'out' (the umpire) when they are out.  Once a runner scores or is out, they are removed from the field.  Click the \"accept\" button to save the results and begin the next play.";
            }
            if (nTutorialIndex == 2) // Advancing runners
            {
                ImageBrush img = new ImageBrush();
                img.ImageSource = new BitmapImage(new Uri("/tutorial_1.png", UriKind.Relative));
                tutorialImageCanvas.Background = img;
                tutorialHeading.Text = "Advancing Runners";
                tutorialCaption.Text = "Lead runners will automatically move forward if a trailing runner is moved to their base. \r\nRunners forced toward home will be moved off to the side, where you can move them to home or out separately.";
            }
            if (nTutorialIndex == 3) // Advancing home runs
            {
                ImageBrush img = new ImageBrush();
                img.ImageSource = new BitmapImage(new Uri("/tutorial_2.png", UriKind.Relative));
                tutorialImageCanvas.Background = img;
                tutorialHeading.Text = "Home Runs";
                tutorialCaption.Text = "For a home run, drag the batter in a circle around the bases.  Don’t worry about following the baselines too closely.";
            }
            if (nTutorialIndex == 4) // keeping score
            {
                ImageBrush img = new ImageBrush();
                img.ImageSource = new BitmapImage(new Uri("/tutorial_5.png", UriKind.Relative));
                tutorialImageCanvas.Background = img;
                tutorialHeading.Text = "Keeping Score";
                tutorialCaption.Text = "After you move a player, you may be asked to provide the reason.  Most of the options should be self-explanatory.  All baserunner activity that happens after you move the batter is assumed to be as a result of the batter's actions.\r\nThe \"Ball in Play\" button is for use if you move a baserunner before the batter, on a play that involves the batter.";
            }
            if (nTutorialIndex == 5) // edit mode
            {
                ImageBrush img = new ImageBrush();
                img.ImageSource = new BitmapImage(new Uri("/tutorial_3.png", UriKind.Relative));
                tutorialImageCanvas.Background = img;
                tutorialHeading.Text = "Oops!";
                tutorialCaption.Text = "Make a mistake? Take a phone call in the middle of the game?  Everything that happens is saved so you can pick up where you left off.  Use the 'undo' and 'redo' buttons to move backward or forward.  ScoreKeeper stores the entire game, so you can go as far back as you need.";  
            }
            if (nTutorialIndex == 6) // team editing
            {
                ImageBrush img = new ImageBrush();
                img.ImageSource = new BitmapImage(new Uri("/tutorial_4.png", UriKind.Relative));
                tutorialImageCanvas.Background = img;
                tutorialHeading.Text = "Editing Players";
                tutorialCaption.Text = "The name and number of the current batter can be updated at any time from the main screen. To view or edit the whole team at once, or to change team names or colors, touch the 'edit rosters' icon on the menu bar.";  
            }
            if (nTutorialIndex == 7) // save and load teams
            {
                ImageBrush img = new ImageBrush();
                img.ImageSource = new BitmapImage(new Uri("/tutorial_9.png", UriKind.Relative));
                tutorialImageCanvas.Background = img;
                tutorialHeading.Text = "Save and Load Teams";
                tutorialCaption.Text = "Team lineups can be saved at any time, and loaded at the beginning of a new game.";
            }
            if (nTutorialIndex == 8) // score seet
            {
                ImageBrush img = new ImageBrush();
                img.ImageSource = new BitmapImage(new Uri("/tutorial_8.png", UriKind.Relative));
                tutorialImageCanvas.Background = img;
                tutorialHeading.Text = "Score Sheets and Box Scores";
                tutorialCaption.Text = "ScoreKeeper maintains a live box score and score sheets for both teams, that can be viewed at any time during the game. Images of the score sheets can be saved the Saved Pictures folder on your phone, and you can do what you want with them from there.  Box scores can be emailed directly from within the app.";
            }
            if (nTutorialIndex == 9) // new game
            {
                ImageBrush img = new ImageBrush();
                img.ImageSource = new BitmapImage(new Uri("/tutorial_7.png", UriKind.Relative));
                tutorialImageCanvas.Background = img;
                tutorialHeading.Text = "Easy Mode";
                tutorialCaption.Text = "If you don't want to bother with tracking putouts and such, use Easy Mode. the box scores and scoresheets aren't available in easy mode, though.";
            }
            if (nTutorialIndex == 10) // stat tracking
            {
                ImageBrush img = new ImageBrush();
                img.ImageSource = new BitmapImage(new Uri("/tutorial_6.png", UriKind.Relative));
                tutorialImageCanvas.Background = img;
                tutorialHeading.Text = "Coming Soon";
                tutorialCaption.Text = "Future updates will allow you to track pitching, batted ball placement, and perhaps even player statistics.\r\n\r\nWe welcome your ideas for new features! Email your suggestions to feedback@scorekeeper.example";
            }
        }

        #endregion


        #region button events

        /// <summary>
        /// Runs each time the popup opens, so the buttons reflect the current field and the base
        /// the batter was dragged to. Fielder's choice needs another runner on first, second or
        /// third, or one moved to Out. RunnerAt returning null for all four positions disables it.
        /// </summary>
        private void BatterAdvancePopup_Opened(object sender, EventArgs e)
        {
            if ((RunnerAt(BasePosition.First) == null) && (RunnerAt(BasePosition.Second) == null) && (RunnerAt(BasePosition.Third) == null) && (RunnerAt(BasePosition.Out) == null))
            {
                BA_FC_Button.IsEnabled = false;
            }
            else
            {
                BA_FC_Button.IsEnabled = true;
            }
            // A hit may account for fewer bases than the batter reached but never more. A drag to
            // Third enables single, double and triple, and only a drag to Home enables a home run.
            // Interference and hit-by-pitch are offered only when the target is First. The error
            // and dropped-third buttons are not touched here. For any other target base, the six
            // buttons keep their previous state.
            if (playerMoving.newBase == BasePosition.First)    
            {
                BA_1B_Button.IsEnabled = true;
                BA_2B_Button.IsEnabled = false;
                BA_3B_Button.IsEnabled = false;
                BA_HR_Button.IsEnabled = false;
                BA_INT_Button.IsEnabled = true;
                BA_HBP_Button.IsEnabled = true;
            }
            else if (playerMoving.newBase == BasePosition.Second)
            {
                BA_1B_Button.IsEnabled = true;
                BA_2B_Button.IsEnabled = true;
                BA_3B_Button.IsEnabled = false;
                BA_HR_Button.IsEnabled = false;
                BA_INT_Button.IsEnabled = false;
                BA_HBP_Button.IsEnabled = false;
            }
            else if (playerMoving.newBase == BasePosition.Third)
            {
                BA_1B_Button.IsEnabled = true;
                BA_2B_Button.IsEnabled = true;
                BA_3B_Button.IsEnabled = true;
                BA_HR_Button.IsEnabled = false;
                BA_INT_Button.IsEnabled = false;
                BA_HBP_Button.IsEnabled = false;
            }
            else if (playerMoving.newBase == BasePosition.Home)
            {
                BA_1B_Button.IsEnabled = true;
                BA_2B_Button.IsEnabled = true;
                BA_3B_Button.IsEnabled = true;
                BA_HR_Button.IsEnabled = true;
                BA_INT_Button.IsEnabled = false;
                BA_HBP_Button.IsEnabled = false;
            }
        }
        private void BA_1B_Button_Click(object sender, RoutedEventArgs e)
        {
            // Each reason button commits the pending move by passing true, the matching PlayResult
            // and a short phrase naming the reason, then closes the popup.
            playerMoving.moveToNewBase(true, PlayResult.Single, " on single");
            BA_CloseThePopup();
        }
        private void BA_2B_Button_Click(object sender, RoutedEventArgs e)
        {
            playerMoving.moveToNewBase(true, PlayResult.Double, " on double");
            BA_CloseThePopup();
        }
        private void BA_3B_Button_Click(object sender, RoutedEventArgs e)
        {
            playerMoving.moveToNewBase(true, PlayResult.Triple, " on triple");
            BA_CloseThePopup();
        }
        private void BA_HR_Button_Click(object sender, RoutedEventArgs e)
        {
            playerMoving.moveToNewBase(true, PlayResult.Homerun, " on home run");
            BA_CloseThePopup();
        }
        private void BA_E_Button_Click(object sender, RoutedEventArgs e)
        {
            // The move is not committed here. It stays pending in playerMoving, and the error
            // popup that opens next decides the outcome.
            BA_CloseThePopup();
            ErrorPopup.IsOpen = true;
        }
        private void BA_FC_Button_Click(object sender, RoutedEventArgs e)
        {
            playerMoving.moveToNewBase(true, PlayResult.FieldersChoice, " on fielders choice");
            BA_CloseThePopup();
        }
        private void BA_D3_Button_Click(object sender, RoutedEventArgs e)
        {
            playerMoving.moveToNewBase(true, PlayResult.DroppedThird, " on dropped third strike");
            BA_CloseThePopup();
        }
        private void BA_HBP_Button_Click(object sender, RoutedEventArgs e)
        {
            playerMoving.moveToNewBase(true, PlayResult.HitByPitch, ", hit by pitch");
            BA_CloseThePopup();
        }
        private void BA_INT_Button_Click(object sender, RoutedEventArgs e)
        {
            playerMoving.moveToNewBase(true, PlayResult.CatcherInt, " on catcher interference");
            BA_CloseThePopup();
        }
        private void BA_Cancel_Button_Click(object sender, RoutedEventArgs e)
        {
            // Passing false with PlayResult.None and an empty phrase rejects the drag instead of
            // recording it. The back key also arrives here.
            playerMoving.moveToNewBase(false, PlayResult.None, "");
            BA_CloseThePopup();
        }
        /// <summary>
        /// Every exit from this popup passes through this method, so page input is re-enabled on
        /// each path, including cancel.
        /// </summary>
        private void BA_CloseThePopup()
        {
            enableAfterPopups();
            BatterAdvancePopup.IsOpen = false;
        }
        #endregion

        #region editinglogic

        /// <summary>
        /// The editor opens on the team now at bat, scrolled to the first lineup spot, with the
        /// inline name and number boxes hidden.
        /// </summary>
        private void editRosterMenuItem_Click(object sender, EventArgs e)
        {
            if (IsHomeTeamBatting)
                bEditingHomeTeam = true;
            else
                bEditingHomeTeam = false;
            currentLineupSpot = 0;
            editlineupnumber.Visibility = Visibility.Collapsed;
            editlineupname.Visibility = Visibility.Collapsed;
            // Loading a saved team is allowed only at the very start of a game: the inning label
            // reads "Top 1st" and the away team's currentBatter equals 1.
            if ((InningUI.Text == "Top 1st") && (AwayTeam.currentBatter == 1))
                editLoadTeamButton.IsEnabled = true;
            else
                editLoadTeamButton.IsEnabled = false;
            updateEditPopupState();
            // Input is disabled before the popup opens. Closing it goes through
            // closeEditPopupButton_Click, which the back key also calls.
            disableForPopups();
            TeamEditPopup.IsOpen = true;
        }

        /// <summary>
        /// Rebuilds four TextBlocks that act as parallel columns: order, jersey number, name and
        /// location. Each row is appended to all four, so the columns stay aligned. Rows run from
        /// currentLineupSpot to the end of the roster. For the batting team, the location column
        /// shows where a player is on the field. For the fielding team, it marks the next three
        /// hitters as "due".
        /// </summary>
        private void updateEditPopupState()
        {
            // Write the lineups...
            editShowLineup_BattingOrder.Text = "";
            editShowLineup_JerseyNumbers.Text = "";
            editShowLineup_Location.Text = "";
            editShowLineup_Names.Text = "";
            if (bEditingHomeTeam)
            {
                // The start of the window is clamped above to rosterSize - 10 and then below to 0,
                // so the lower clamp wins for short rosters. With 12 players the start can be at
                // most 2. With 9 players the upper clamp gives -1, which then becomes 0.
                if (currentLineupSpot > HomeTeam.rosterSize - 10)
                    currentLineupSpot = HomeTeam.rosterSize - 10;
                if (currentLineupSpot < 0)
                    currentLineupSpot = 0;
                editAwayTeamCB.IsChecked = false;
                editHomeTeamCB.IsChecked = true;

                editTeamNameBox.Text = HomeTeam.teamName;
                chosenColor.Background = HomeTeam.teamColor;
                editTeamSizeBox.Text = HomeTeam.rosterSize.ToString();
                // The loop runs to the end of the roster, not just ten rows. The TextBlocks show
                // the overflow below the visible area.
                for (int i = currentLineupSpot; i < HomeTeam.rosterSize; i++)
                {
                    // The index i is 0-based, while the displayed order number, like
                    // UIPlayer.lineupSpot, is 1-based. That is why the field check below compares
                    // lineupSpot with i + 1.
                    editShowLineup_BattingOrder.Text += (i + 1).ToString() + ".";
                    editShowLineup_JerseyNumbers.Text += HomeTeam.Roster[i].jerseyNumber.ToString();
                    editShowLineup_Names.Text += HomeTeam.Roster[i].playerName;
                    if (IsHomeTeamBatting)
                    {
                        // Every child of BallField is cast to UIPlayer. A child of any other type
                        // would throw InvalidCastException here.
                        for (int s = 0; s < BallField.Children.Count; s++)
                        {
                            UIPlayer c = (UIPlayer)BallField.Children[s];
                            if (c.lineupSpot == i + 1)
                            {
                                // Only first, second, third and batting are shown. A player at
                                // home or out adds nothing, and their row's location is left
                                // blank.
                                if (c.onBase == BasePosition.First || c.onBase == BasePosition.Second || c.onBase == BasePosition.Third || c.onBase == BasePosition.Batting)
                                    editShowLineup_Location.Text += ShortBaseName(c.onBase);
                            }
                        }
                    }
                    else
                    {
                        // The team in the field has nobody on the bases, so the three rows at
                        // currentBatter, on deck and in the hole are marked "due" instead.
                        if ((i == HomeTeam.currentBatter) || (i == HomeTeam.OnDeckBatterPosition()) || (i == HomeTeam.InHoleBatterPosition()))
                            editShowLineup_Location.Text += "due";
                    }

        
                    // A line break is added after every row except the last, so the columns end
                    // without a trailing blank line.
                    if (i < (HomeTeam.rosterSize - 1))
                    {
                        editShowLineup_BattingOrder.Text += "\r\n";
                        editShowLineup_JerseyNumbers.Text += "\r\n";
                        editShowLineup_Names.Text += "\r\n";
                        editShowLineup_Location.Text += "\r\n";
                    }
                }
            }
            else
            {
                // editing the away team
                if (currentLineupSpot > AwayTeam.rosterSize - 10)
                    currentLineupSpot = AwayTeam.rosterSize - 10;
                // The away branch mirrors the home branch. Only the team object changes, and the
                // batting test is negated.
                if (currentLineupSpot < 0)
                    currentLineupSpot = 0;
                editAwayTeamCB.IsChecked = true;
                editHomeTeamCB.IsChecked = false;

                editTeamNameBox.Text = AwayTeam.teamName;
                chosenColor.Background = AwayTeam.teamColor;
                editTeamSizeBox.Text = AwayTeam.rosterSize.ToString();
                for (int i = currentLineupSpot; i < AwayTeam.rosterSize; i++)
                {
                    editShowLineup_BattingOrder.Text += (i + 1).ToString() + ".";
                    editShowLineup_JerseyNumbers.Text += AwayTeam.Roster[i].jerseyNumber.ToString();
                    editShowLineup_Names.Text += AwayTeam.Roster[i].playerName;
                    // The away team is batting when IsHomeTeamBatting is false, so field positions
                    // are shown only then.
                    if (!IsHomeTeamBatting)
                    {
                        for (int s = 0; s < BallField.Children.Count; s++)
                        {
                            UIPlayer c = (UIPlayer)BallField.Children[s];
                            if (c.lineupSpot == i + 1)
                            {
                                if (c.onBase == BasePosition.First || c.onBase == BasePosition.Second || c.onBase == BasePosition.Third || c.onBase == BasePosition.Batting)
                                    editShowLineup_Location.Text += ShortBaseName(c.onBase);
                            }
                        }
                    }
                    else
                    {
                        // The same three rows are marked "due" while the away team is in the
                        // field.
                        if ((i == AwayTeam.currentBatter) || (i == AwayTeam.OnDeckBatterPosition()) || (i == AwayTeam.InHoleBatterPosition()))
                            editShowLineup_Location.Text += "due";
                    }

                    if (i < (AwayTeam.rosterSize - 1))
                    {
                        editShowLineup_BattingOrder.Text += "\r\n";
                        editShowLineup_JerseyNumbers.Text += "\r\n";
                        editShowLineup_Names.Text += "\r\n";
                        editShowLineup_Location.Text += "\r\n";
                    }
                }
            }
        }

        /// <summary>
        /// The tapped swatch's Background becomes both the preview and the team's color.
        /// ContrastColor picks a foreground that stays readable on it. If the sender is not a
        /// Button, the cast throws, the empty catch drops the exception, and the color stays
        /// unchanged.
        /// </summary>
        private void colorChoice_Click(object sender, RoutedEventArgs e)
        {
            editlineupnumber.Visibility = Visibility.Collapsed;
            editlineupname.Visibility = Visibility.Collapsed;
            try
            {
                Button use = (Button)sender;
                chosenColor.Background = use.Background;
                chosenColor.Foreground = ContrastColor(chosenColor.Background);
                if (bEditingHomeTeam)
                    HomeTeam.teamColor = chosenColor.Background;
                else
                    AwayTeam.teamColor = chosenColor.Background;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each call switches to the other team and scrolls the list back to the top before
        /// redrawing. updateEditPopupState then updates both checkboxes to match.
        /// </summary>
        private void editHomeTeamButton_Click(object sender, RoutedEventArgs e)
        {
            editlineupnumber.Visibility = Visibility.Collapsed;
            editlineupname.Visibility = Visibility.Collapsed;
            if (bEditingHomeTeam)
            {
                currentLineupSpot = 0;
                bEditingHomeTeam = false;
            }
            else
            {
                currentLineupSpot = 0;
                bEditingHomeTeam = true;
            }
            updateEditPopupState();
        }

        private void editAwayTeamButton_Click(object sender, RoutedEventArgs e)
        {
            editlineupnumber.Visibility = Visibility.Collapsed;
            editlineupname.Visibility = Visibility.Collapsed;
            editHomeTeamButton_Click(sender, e);  // they're the same because there's only two teams
        }

        /// <summary>
        /// The platform key code is cast to a char and checked against the characters in the
        /// string. A match shows a warning and marks the key as handled. This runs on KeyUp, after
        /// the character may already be in the box, and LostFocus later strips it.
        /// </summary>
        private void editTeamNameBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                char kp = (char)e.PlatformKeyCode;
                if (@"./\*?#_".IndexOf(kp) >= 0)
                {
                    MessageBox.Show("Team Names cannot contain special characters", "Warning", MessageBoxButton.OK);
                    e.Handled = true;
                    return;
                }
            }
            catch
            {
            }
            // Key code 13 is Enter, which commits the name through the same path as leaving the
            // box.
            if (e.PlatformKeyCode == 13)
            {
                editTeamNameBox_LostFocus(sender, e);
            }
        }

        private void editTeamNameBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Names must be 1 to 30 characters before stripping. An invalid name is replaced in
            // the box by "Home" or "Away", depending on the team being edited, and focus moves to
            // the color preview. The team's stored name is not changed on this path.
            if ((editTeamNameBox.Text.Length < 1) || (editTeamNameBox.Text.Length > 30))
            {
                MessageBox.Show("Invalid Team Name Length");
                if (bEditingHomeTeam)
                    editTeamNameBox.Text = "Home";
                else
                    editTeamNameBox.Text = "Away";
                chosenColor.Focus();
            }
            else
            {
                // These characters are removed before the name is stored and the state is saved.
                // The length check ran before stripping, so a name made only of these characters
                // or spaces is checked again once it is empty.
                editTeamNameBox.Text = editTeamNameBox.Text.Replace(".", "");
                editTeamNameBox.Text = editTeamNameBox.Text.Replace(",", "");
                editTeamNameBox.Text = editTeamNameBox.Text.Replace("/", "");
                editTeamNameBox.Text = editTeamNameBox.Text.Replace(@"\", "");
                editTeamNameBox.Text = editTeamNameBox.Text.Replace("*", "");
                editTeamNameBox.Text = editTeamNameBox.Text.Replace("?", "");
                editTeamNameBox.Text = editTeamNameBox.Text.Replace("#", "");
                editTeamNameBox.Text = editTeamNameBox.Text.Replace("_", "");
                editTeamNameBox.Text = editTeamNameBox.Text.Replace(":", "");
                editTeamNameBox.Text = editTeamNameBox.Text.Replace("|", "");
                editTeamNameBox.Text = editTeamNameBox.Text.Replace("<", "");
                editTeamNameBox.Text = editTeamNameBox.Text.Replace(">", "");
                editTeamNameBox.Text = editTeamNameBox.Text.Replace(")", "");
                editTeamNameBox.Text = editTeamNameBox.Text.Replace("(", "");
                editTeamNameBox.Text = editTeamNameBox.Text.Trim();
                if (editTeamNameBox.Text.Length < 1)
                {
                    editTeamNameBox_LostFocus(sender, e);
                    return;
                }
                // The cleaned name is stored on the team being edited, and SaveState(true)
                // persists it before the list is redrawn.
                if (bEditingHomeTeam)
                    HomeTeam.teamName = editTeamNameBox.Text;
                else
                    AwayTeam.teamName = editTeamNameBox.Text;

                SaveState(true);
                chosenColor.Focus();
                updateEditPopupState();
            }
        }

        private void editTeamNameBox_GotFocus(object sender, RoutedEventArgs e)
        {
            editlineupnumber.Visibility = Visibility.Collapsed;
            editlineupname.Visibility = Visibility.Collapsed;
            // Selecting the whole name lets the first keystroke replace it instead of adding to
            // it.
            editTeamNameBox.SelectAll();
        }

        private void editShowLineupBox_ManipulationDelta(object sender, System.Windows.Input.ManipulationDeltaEventArgs args)
        {
            // A drag sets this flag, so the MouseLeftButtonUp that ends the drag is not taken for
            // a tap on a row.
            bMouseManipulation = true;
            editlineupnumber.Visibility = Visibility.Collapsed;
            editlineupname.Visibility = Visibility.Collapsed;
            System.Windows.Input.ManipulationDelta d = args.CumulativeManipulation;
            // Every 22 px of cumulative vertical drag scrolls one lineup spot, and dragging down
            // moves toward spot 0. CumulativeManipulation grows for the whole gesture, so each
            // delta scrolls only the steps not yet taken in this drag. Only the lower bound is
            // clamped here; updateEditPopupState clamps the upper one.
            int steps = (int)(d.Translation.Y / 22.0);
            // Worked example: a 50 px drag down gives steps 2 while lineupScrollSteps is 0, so the
            // start drops by 2. When the drag reaches 70 px, steps is 3, so it drops by 1 more.
            // The int cast truncates toward zero, so a 30 px drag up gives -1, which moves the
            // start down the roster by one.
            currentLineupSpot -= steps - lineupScrollSteps;
            lineupScrollSteps = steps;
            if (currentLineupSpot < 0)
                currentLineupSpot = 0;
            updateEditPopupState();
        }

        /// <summary>
        /// The step count is reset so that the next drag's cumulative translation starts counting
        /// from zero.
        /// </summary>
        private void editShowLineupBox_ManipulationCompleted(object sender, System.Windows.Input.ManipulationCompletedEventArgs args)
        {
            lineupScrollSteps = 0;
            // A flick jumps to one end of the list. Upward velocity sets the start to 20, which
            // updateEditPopupState clamps to rosterSize - 10 (2 for a 12-player roster). Downward
            // velocity returns the list to the top. With zero vertical velocity neither branch
            // applies, and the list is only redrawn.
            if (args.IsInertial)
            {
                if (args.FinalVelocities.LinearVelocity.Y < 0)
                    currentLineupSpot = 20;
                if (args.FinalVelocities.LinearVelocity.Y > 0)
                    currentLineupSpot = 0;
                updateEditPopupState();
            }
        }

        private void editShowLineupBox_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The expected sequence is mouse down, which clears the flag, then any manipulation
            // deltas, which set it, then mouse up, which checks it.
            bMouseManipulation = false;
        }

        private void editShowLineupBox_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (bMouseManipulation == false)
            {
                // If the inline editor is already showing another row, that edit is written to the
                // roster and the list is redrawn before the newly tapped row opens.
                if (editlineupname.Visibility == Visibility.Visible)
                {
                    updateRosterWithLineupEdit();
                    updateEditPopupState();
                }

                System.Windows.Point p = e.GetPosition(editShowLineup_Names);
                // The row height is 28.5 px, and the division truncates. A tap 60 px below the top
                // of the names column gives steps 2, so the row edited is currentLineupSpot + 2.
                int steps = (int)(p.Y / 28.5);   // gets which slot the finger ended up on
                editingLineupSpot = currentLineupSpot + steps;
                // The tapped spot is clamped to the range 0 through rosterSize - 1, so a tap below
                // the last row edits the last player.
                if (editingLineupSpot < 0)
                    editingLineupSpot = 0;
                if (bEditingHomeTeam)
                {
                    if (editingLineupSpot >= HomeTeam.rosterSize)
                        editingLineupSpot = HomeTeam.rosterSize - 1;
                    editlineupname.Text = HomeTeam.Roster[editingLineupSpot].playerName;
                    editlineupnumber.Text = HomeTeam.Roster[editingLineupSpot].jerseyNumber.ToString();
 
                }
                else
                {
                    if (editingLineupSpot >= AwayTeam.rosterSize)
                        editingLineupSpot = AwayTeam.rosterSize - 1;
                    editlineupname.Text = AwayTeam.Roster[editingLineupSpot].playerName;
                    editlineupnumber.Text = AwayTeam.Roster[editingLineupSpot].jerseyNumber.ToString();
                }
                 Thickness numberMargin = editlineupnumber.Margin;
                 Thickness nameMargin = editlineupname.Margin;
                 Thickness listMargin = editShowLineup_Names.Margin;
                // The edit boxes are moved over the tapped row: the list's top margin, plus steps
                // times 28.5, minus 22. For steps 2 that is the list top plus 35 px.
                numberMargin.Top = listMargin.Top + (steps * 28.5)-22;
                nameMargin.Top = listMargin.Top + (steps * 28.5)-22;
                editlineupnumber.Margin = numberMargin;
                editlineupname.Margin = nameMargin;
                editlineupnumber.Visibility = Visibility.Visible;
                editlineupname.Visibility = Visibility.Visible;
            }
        }


        #endregion
    }
}
