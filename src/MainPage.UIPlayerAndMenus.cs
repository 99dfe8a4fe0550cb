/*
 * Holds the on-field runner control and the scoring page's handlers for lineup editing, team size,
 * team load and delete, undo and redo, top of the order, options and error charging. A UIPlayer is
 * a read-only TextBox showing a jersey number. PlaceAt or BatterUp positions it on the BallField
 * canvas and styles it in the batting team's color. Lineup edits flow from the two edit boxes into
 * HomeTeam or AwayTeam.Roster at editingLineupSpot, then to any matching runner on the field, then
 * on to the next default roster spot. The load-team popup serves both the new-game and team-edit
 * popups and sends the chosen file to whichever one is open. Undo and redo move saveNumber between
 * 0 and highestSaveNumber and reload that saved state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Marketplace;
using System.Collections.Generic;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;

using System.IO.IsolatedStorage;

namespace ScoreHelper
{
    public partial class MainPage : PhoneApplicationPage
    {
        private static int nTutorialMax = 11;     // tutorial has ## parts.  This is for stopping increment
        
        public partial class UIPlayer : TextBox
        {
            /// <summary>
            /// A runner is drawn as a read-only text box on the BallField canvas, sized 70 by 72
            /// with its jersey number as text; playerInfo is replaced whenever SetInfo is called
            /// after a roster edit.
            /// </summary>
            public RosterPlayer playerInfo;                  // player's id, name, jersey number

            /* onBase transitions

             *  batter => at bat
             *  first => run to first or run home (min 1)
             *  second => run to second, run home, run to first (min 1)
             *  third => run to third, run home, run first, run second (min 1)
             *  home => indicates a safe status.  they go to bench at end of inning
             */

            public MainPage.BasePosition onBase;   // where is this person (first, second, third, or home)

            // after they are plated, put them on the bench
            public MainPage.BasePosition newBase;        // where 
            /// <summary>
            /// Set true by BatterUp and by PlaceAt with Batting; within this code only the
            /// constructor sets it to false.
            /// </summary>
            public bool isBatter;       // if this is the batter
            /// <summary>
            /// One-based, while editingLineupSpot is a zero-based roster index, so lineupSpot 3
            /// pairs with Roster[2] in updateRosterWithLineupEdit.
            /// </summary>
            public int lineupSpot;      // every player must have a lineupSpot - replaces jersey

            /// <summary>
            /// Must be assigned before PlaceAt runs, because PlaceAt reads IsHomeTeamBatting, the
            /// team colors and ContrastColor from it.
            /// </summary>
            public MainPage fieldPage;  // the page
            
            private double origX;       // for dragging
            private double origY;
            private Point  origMouse;
            private DispatcherTimer wiggleTimer = new DispatcherTimer();
            /// <summary>
            /// Toggles between 0 and 1, so every two ticks in Limbo grow the box by 3 pixels and
            /// then shrink it back, for no net change.
            /// </summary>
            private int nWiggle;

            protected Storyboard mySB;
            protected List<Point> animationPoints;
            protected Point headingTo;

            private bool bMouseButtonDown;
            private bool bHomer;
            private bool bNear1st;
            private bool bNear2nd;
            private bool bNear3rd;
            
            public UIPlayer()
                : base()
            {
                // A new runner starts on the Bench and is not the batter until BatterUp or
                // PlaceAt(Batting) is called.
                onBase = MainPage.BasePosition.Bench;
                isBatter = false;
                lineupSpot = 0;

                mySB = new Storyboard();
                mySB.Completed += new EventHandler(_StoryboardCompleted);
                animationPoints   = new List<Point> ();

                wiggleTimer.Start();
                Random rnd = new Random();
                int msLag = rnd.Next(35);   // number of ms 0 to 35
                wiggleTimer.Interval = new TimeSpan(0, 0, 0, 0, 375 + msLag - 13); // between .362 and .396 seconds
                wiggleTimer.Tick += new EventHandler(Wiggle_Tick);
                // A running timer is held by the dispatcher, and through Tick so is this runner, so
                // the timer runs only while the runner is on the field.
                Loaded += (s, e) => wiggleTimer.Start();
                Unloaded += (s, e) => wiggleTimer.Stop();
            }

            /// <summary>
            /// Refreshes the runner after its roster entry changes: the box text shows only the
            /// jersey number, and the name stays in playerInfo.
            /// </summary>
            public void SetInfo(RosterPlayer player, int nLineup)
            {
                this.playerInfo = player;
                this.Text = player.jerseyNumber.ToString();
                this.lineupSpot = nLineup;
            }

            /// <summary>
            /// Pulses only while onBase is Limbo; in any other position the tick does nothing. If a
            /// runner leaves Limbo right after a grow tick, the extra 3 pixels stay until BatterUp
            /// or PlaceAt resets the size to 70 by 72.
            /// </summary>
            private void Wiggle_Tick(object sender, EventArgs e)
            {
                if (onBase == MainPage.BasePosition.Limbo)
                {
                    if (nWiggle == 0)
                    {
                        this.Width += 3;
                        this.Height += 3;
                        nWiggle = 1;
                    }
                    else
                    {
                        this.Width -= 3;
                        this.Height -= 3;
                        nWiggle = 0;
                    }
                }
            }


            /// <summary>
            /// Styles the runner as the batter and puts it at ptHome, with ZIndex 1 so it draws
            /// above other elements at home plate; unlike PlaceAt, it does not touch the team
            /// colors.
            /// </summary>
            public void BatterUp()
            {
                this.onBase = MainPage.BasePosition.Bench;
                isBatter = true;
                this.FontFamily = new FontFamily("Comic Sans");
                this.FontWeight = FontWeights.Bold;
                this.TextAlignment = System.Windows.TextAlignment.Center;
                this.Opacity = 0.75;
                this.Style = (System.Windows.Style)System.Windows.Application.Current.Resources["TextBoxStyleAllowColorReadOnly"];
                // Read-only so a tap on the runner cannot edit the jersey text shown in the box.
                this.IsReadOnly = true;
                this.Width = 70;
                this.Height = 72;
                this.FontSize = 28;
                this.onBase = MainPage.BasePosition.Batting;
                Canvas.SetLeft(this, MainPage.ptHome.X);
                Canvas.SetTop(this, MainPage.ptHome.Y);
                Canvas.SetZIndex(this, 1);
            }


            /// <summary>
            /// Places a runner on a given base with the batting team's colors. Only Batting, First,
            /// Second and Third set canvas coordinates; for any other position the element keeps
            /// its previous Left and Top.
            /// </summary>
            public void PlaceAt(MainPage.BasePosition newbase)
            {
                
                this.onBase = newbase;
                if( newbase == MainPage.BasePosition.Batting)
                    this.isBatter = true;
                this.FontFamily = new FontFamily("Comic Sans");
                this.FontWeight = FontWeights.Bold;
                this.TextAlignment = System.Windows.TextAlignment.Center;
                this.Opacity = 0.75;
                this.Style = (System.Windows.Style)System.Windows.Application.Current.Resources["TextBoxStyleAllowColorReadOnly"];
                this.IsReadOnly = true;
                this.Width = 70;
                this.Height = 72;
                this.FontSize = 28;

                // Colors always come from the team now batting, with a foreground chosen by
                // ContrastColor so the number stays readable on the team color.
                if (fieldPage.IsHomeTeamBatting) // fieldPage.HomTeam = the home team
                {
                    this.Background = fieldPage.HomeTeam.teamColor;
                    this.BorderBrush = fieldPage.HomeTeam.teamColor;
                    this.Foreground = fieldPage.ContrastColor(fieldPage.HomeTeam.teamColor);
                }
                else
                {
                    this.Background = fieldPage.AwayTeam.teamColor;
                    this.BorderBrush = fieldPage.AwayTeam.teamColor;
                    this.Foreground = fieldPage.ContrastColor(fieldPage.AwayTeam.teamColor);
                }

                if (newbase == MainPage.BasePosition.Batting)
                {
                    Canvas.SetLeft(this, MainPage.ptHome.X);
                    Canvas.SetTop(this, MainPage.ptHome.Y);
                    // Only the batter is raised; runners placed on bases keep whatever ZIndex they
                    // already had.
                    Canvas.SetZIndex(this, 1);
                }
                else if (newbase == MainPage.BasePosition.First)
                {
                    Canvas.SetLeft(this, MainPage.ptFirst.X);
                    Canvas.SetTop(this, MainPage.ptFirst.Y);
                }
                else if (newbase == MainPage.BasePosition.Second)
                {
                    Canvas.SetLeft(this, MainPage.ptSecond.X);
                    Canvas.SetTop(this, MainPage.ptSecond.Y);
                }
                else if (newbase == MainPage.BasePosition.Third)
                {
                    Canvas.SetLeft(this, MainPage.ptThird.X);
                    Canvas.SetTop(this, MainPage.ptThird.Y);
                }
                
            }
        }

        /// <summary>
        /// Builds a fresh RosterPlayer from the two edit boxes and stores it at editingLineupSpot
        /// (zero-based) in the team being edited. Non-numeric jersey text makes Convert.ToInt32
        /// throw, which the catch swallows so nothing changes, and a negative jersey is skipped.
        /// Runners on the field are refreshed only when the edited team is the one batting.
        /// </summary>
        private void updateRosterWithLineupEdit()
        //  after an enter key, etc, update the player ui and the assoc. roster
        {
            try
            {
                int jersey = Convert.ToInt32(editlineupnumber.Text);

                RosterPlayer player = new RosterPlayer();
                player.jerseyNumber = jersey;
                player.playerName = editlineupname.Text;

                if (jersey >= 0)
                {
                    if (bEditingHomeTeam)
                        HomeTeam.Roster[this.editingLineupSpot] = player;
                    else
                        AwayTeam.Roster[this.editingLineupSpot] = player;

                    // Runners on the field all belong to the batting team, so there is nothing to
                    // refresh when the other team's roster is edited.
                    if ((IsHomeTeamBatting && this.bEditingHomeTeam) || (!IsHomeTeamBatting && !this.bEditingHomeTeam))
                    {
                        // ok, if they are the batter and are updated, then I need to also update the batter at home if it's same # 
                        for (int ii = 0; ii < BallField.Children.Count; ii++)
                        {
                            // Every BallField child is expected to be a UIPlayer; any other child
                            // would throw into the catch below after the roster write above has
                            // already happened.
                            UIPlayer test = (UIPlayer)BallField.Children[ii];
                            // Converts the one-based lineupSpot to the roster index: a runner with
                            // lineupSpot 5 matches editingLineupSpot 4.
                            if (test.lineupSpot - 1 == this.editingLineupSpot)
                            {
                                test.SetInfo(player, test.lineupSpot);

                                if (test.onBase == MainPage.BasePosition.Batting)
                                {
                                    // The batter's name and number panel takes the raw edit-box
                                    // text, so it matches what was typed.
                                    PlayerInfo.Text = editlineupname.Text;
                                    PlayerNumber.Text = editlineupnumber.Text;
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception)
            {
                //  just ignore closing
            }

        }

        private void editlineupnumber_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting the whole text on focus lets new typing replace the old jersey number.
            editlineupnumber.SelectAll();
        }

        private void editlineupname_GotFocus(object sender, RoutedEventArgs e)
        {
            editlineupname.SelectAll();
        }

        private void editlineupnumber_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The order matters: the roster is written first so updateEditPopupState lists the new
            // value, and only then does autoSelectNextLineupSpot move the edit boxes to the next
            // row.
            if (e.PlatformKeyCode == 0x0D)  //enter key
            {
                updateRosterWithLineupEdit();
                updateEditPopupState();
                autoSelectNextLineupSpot(sender);
            }
        }

        private void editlineupname_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.PlatformKeyCode == 0x0D)  //enter key
            {
                updateRosterWithLineupEdit();
                updateEditPopupState();
                autoSelectNextLineupSpot(sender);
            }
        }

        /// <summary>
        /// Moves the edit boxes down one row, but only when the next spot still holds the default
        /// entry made by editTeamSizeBox_LostFocus: jersey equal to its one-based spot and a name
        /// with the "Home Batter " or "Away Batter " prefix. For example, after editing index 3,
        /// index 4 qualifies if it is jersey 5 named "Home Batter 5". Exceptions drive the control
        /// flow, and any throw ends in the catch that hides the boxes.
        /// </summary>
        private void autoSelectNextLineupSpot(object sender)
        //  automatically select the next lineup spot.  Hides the edit boxes if it cant
        {
            try
            {
                if (bEditingHomeTeam)
                {
                    // No spot follows the last roster entry, so editing stops here.
                    if (editingLineupSpot + 1 >= HomeTeam.rosterSize)
                        throw new Exception ("end of lineup");

                    // ok, next guy exists.  has he been assigned to the default info?
                    if (HomeTeam.Roster[editingLineupSpot + 1].jerseyNumber != (editingLineupSpot + 1 + 1) || !HomeTeam.Roster[editingLineupSpot + 1].playerName.StartsWith("Home Batter "))
                        throw new Exception ("not default entry");

                    // so, now I know that the next guy is a default one, so I should move to him

                    if (editingLineupSpot + 1 >= currentLineupSpot + 10)
                    {
                        // currentLineupSpot is the first visible row of a 10-row window; when the
                        // next spot would fall off the bottom the list scrolls one row. Example:
                        // window at 0 and editing index 9, so the next index 10 is at least 0 +
                        // 10, the window moves to 1, and the row becomes 10 - 1 = 9.
                        currentLineupSpot++;
                        updateEditPopupState();
                    }
                    editingLineupSpot++;

                    // now, what spot to show?

                    int top = editingLineupSpot - currentLineupSpot;
                    // Clamped so the boxes never go above the first visible row.
                    if (top < 0)
                        top = 0;

                    editlineupname.Text = HomeTeam.Roster[editingLineupSpot].playerName;
                    editlineupnumber.Text = HomeTeam.Roster[editingLineupSpot].jerseyNumber.ToString();

                    Thickness jersey = editlineupnumber.Margin;       // to move the text boxes
                    Thickness name = editlineupname.Margin;
                    Thickness list = editShowLineup_Names.Margin;

                    // Rows are 28.5 units apart measured from the list's top margin. Example: row
                    // 3 gives list.Top + 85.5 - 22, which is list.Top + 63.5.
                    jersey.Top = list.Top + (top * 28.5) - 22;
                    name.Top   = list.Top + (top * 28.5) - 22;

                    editlineupnumber.Margin = jersey;
                    editlineupname.Margin = name;

                    editlineupnumber.SelectAll();
                    // Focus returns to the jersey box with its text selected, so the user can keep
                    // typing down the lineup one row at a time.
                    editlineupnumber.Focus();

                }
                else
                {
                    // Same steps as the home branch, applied to AwayTeam and checked against the
                    // "Away Batter " prefix.
                    if (editingLineupSpot + 1 >= AwayTeam.rosterSize)
                        throw new Exception("end of lineup");

                    // ok, next guy exists.  has he been assigned to the default info?
                    if (AwayTeam.Roster[editingLineupSpot + 1].jerseyNumber != (editingLineupSpot + 1 + 1) || !AwayTeam.Roster[editingLineupSpot + 1].playerName.StartsWith("Away Batter "))
                        throw new Exception("not default entry");

                    // so, now I know that the next guy is a default one, so I should move to him

                    if (editingLineupSpot + 1 >= currentLineupSpot + 10)
                    {
                        currentLineupSpot++;
                        updateEditPopupState();
                    }
                    editingLineupSpot++;

                    // now, what spot to show?

                    int top = editingLineupSpot - currentLineupSpot;
                    if (top < 0)
                        top = 0;

                    editlineupname.Text = AwayTeam.Roster[editingLineupSpot].playerName;
                    editlineupnumber.Text = AwayTeam.Roster[editingLineupSpot].jerseyNumber.ToString();

                    Thickness jersey = editlineupnumber.Margin;       // to move the text boxes
                    Thickness name = editlineupname.Margin;
                    Thickness list = editShowLineup_Names.Margin;

                    jersey.Top = list.Top + (top * 28.5) - 22;
                    name.Top = list.Top + (top * 28.5) - 22;

                    editlineupnumber.Margin = jersey;
                    editlineupname.Margin = name;

                    editlineupnumber.SelectAll();
                    editlineupnumber.Focus();

                }

            }
            catch
            {
                // Reached at the end of the lineup, at a spot the user already edited, or on any
                // other failure; the boxes hide until a row is picked again.
                this.editlineupnumber.Visibility = Visibility.Collapsed;
                this.editlineupname.Visibility = Visibility.Collapsed;
            }
        }

        private void editTeamSizeBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Hides the lineup edit boxes so a row edit and a size edit are not open at the same
            // time.
            this.editlineupnumber.Visibility = Visibility.Collapsed;
            this.editlineupname.Visibility = Visibility.Collapsed;
            editTeamSizeBox.SelectAll();
        }

        /// <summary>
        /// Accepts sizes from 7 to 20. Growing fills each new index ii with a default player,
        /// jersey ii + 1 and name "Home Batter " or "Away Batter " plus ii + 1, which is the
        /// pattern autoSelectNextLineupSpot looks for. Shrinking only lowers rosterSize, so growing
        /// back later overwrites those upper spots with defaults again: going from 12 to 9 and back
        /// to 12 resets spots 10 to 12.
        /// </summary>
        private void editTeamSizeBox_LostFocus(object sender, RoutedEventArgs e)
        //  set editing roster size to fit
        {
            try
            {          
                int ii;
                int jj = Convert.ToInt32(editTeamSizeBox.Text);
                // Any value of 6 or less gets the minimum message, and the text is selected so it
                // can be retyped.
                if (jj <= 6 && jj <= 20)
                {
                    MessageBox.Show("Minimum lineup size is 7.");
                    editTeamSizeBox.SelectAll();
                }
                else if (jj > 20)
                {
                    MessageBox.Show("Maximum lineup size is 20.");
                    editTeamSizeBox.SelectAll();
                }
                else
                {
                    if (this.bEditingHomeTeam)
                    {
                        if (HomeTeam.rosterSize < jj)
                        {
                            for (ii = HomeTeam.rosterSize; ii < jj; ii++)
                            {
                                RosterPlayer p = new RosterPlayer();
                                p.jerseyNumber = ii + 1;
                                p.playerName = "Home Batter " + (ii + 1).ToString();
                                // Roster must have room for index jj - 1, which is up to 19 at the
                                // maximum size of 20.
                                HomeTeam.Roster[ii] = p;
                            }
                        }

                        HomeTeam.rosterSize = jj;
                    }
                    else
                    {
                        if (AwayTeam.rosterSize < jj)
                        {
                            for (ii = AwayTeam.rosterSize; ii < jj; ii++)
                            {
                                RosterPlayer p = new RosterPlayer();
                                p.jerseyNumber = ii + 1;
                                p.playerName = "Away Batter " + (ii + 1).ToString();
                                AwayTeam.Roster[ii] = p;
                            }
                        }

                        AwayTeam.rosterSize = jj;
                    }

                    // The new size is saved right away; focus then moves to the color control.
                    SaveState(true);
                    chosenColor.Focus();
                }
            }
            catch
            {
                // just ignore failures
            }
            // Runs even after a rejected or unparsable size, so the popup always shows the roster
            // as it stands.
            updateEditPopupState();      

        }

        private void editTeamSizeBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.PlatformKeyCode == 0x0D)  //enter key
            {
                // KeyEventArgs derives from RoutedEventArgs, so Enter can reuse the lost-focus
                // handler without change.
                editTeamSizeBox_LostFocus(sender, e);   // do the same as lost focus
            }
        }

        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // this will use the locations of two different elements to determine if the click was on the editing columns or not. 
            // if it is not, then close the edit boxes.

            Point datap = e.GetPosition(this.editShowLineup_JerseyNumbers);   // ptr is within one of two text edit fields
            // The tap counts as outside the edit columns when it is left of the jersey column,
            // right of the name column's width, or above or below the jersey column's height.
            Point namep = e.GetPosition(this.editShowLineup_Names);

            if (datap.X < 0.0 || namep.X > editShowLineup_Names.Width || datap.Y < 0.0 || datap.Y > this.editShowLineup_JerseyNumbers.Height)
            {
                this.editlineupnumber.Visibility = Visibility.Collapsed;
                this.editlineupname.Visibility = Visibility.Collapsed;
            }

        }

        private void closeEditPopupButton_Click(object sender, RoutedEventArgs e)
        {
            // Saving before closing and then reloading rebuilds the page from the state that now
            // includes the popup's edits.
            SaveState(true);
            enableAfterPopups();
            TeamEditPopup.IsOpen = false;
            LoadState(true);
        }

        private void editSaveTeamButton_Click(object sender, RoutedEventArgs e)
        {
            SaveTeam(bEditingHomeTeam);
        }

        private void editLoadTeamButton_Click(object sender, RoutedEventArgs e)
        {
            // The list is filled by LoadTeamPopup_Opened; because TeamEditPopup stays open,
            // loadTeamOKButton_Click sends the choice to editPerformTeamLoad.
            this.LoadTeamPopup.IsOpen = true;
        }

        private void editPerformTeamLoad(string teamFileName)
        {
            LoadTeam(bEditingHomeTeam, teamFileName);
            // The loaded team's order starts again, so if it is batting its leadoff batter comes up.
            if (bEditingHomeTeam == IsHomeTeamBatting)
            {
                // The old batter is removed before NewBatter adds the replacement, so only one
                // runner is at Batting.
                BallField.Children.Remove(RunnerAt(MainPage.BasePosition.Batting));
                NewBatter();
            }
            updateEditPopupState();
        }

        private void ApplicationBarMenuItem_NewGame_Click(object sender, EventArgs e)
        {
            NewGame();
        }

        /// <summary>
        /// With unsaved changes, reloading the current saveNumber throws them away; otherwise undo
        /// steps back one save and never goes below 0. Example: saveNumber 3 with nothing unsaved
        /// loads save 2.
        /// </summary>
        private void undoButton_Click(object sender, EventArgs e)
        {
            if (bUnsavedChanges)
            {
                LoadState(false);
            }
            else
            {
                if (saveNumber > 0)
                    saveNumber--;
                LoadState(false);
            }
        }

        private void redoButton_Click(object sender, EventArgs e)
        {
            // Redo only moves forward up to the newest save, highestSaveNumber.
            if (saveNumber < highestSaveNumber)
            {
                saveNumber++;
                LoadState(false);
            }
        }

        private void UpdateUndoRedoButtons()
        //  enable/disable depending on actions
        {
            // Buttons are found by index, so the undo button must be first and the redo button
            // second in the ApplicationBar.
            if (saveNumber > 0 || bUnsavedChanges)
                (this.ApplicationBar.Buttons[0] as ApplicationBarIconButton).IsEnabled = true;
            else
                (this.ApplicationBar.Buttons[0] as ApplicationBarIconButton).IsEnabled = false;
            if (saveNumber < highestSaveNumber)
                (this.ApplicationBar.Buttons[1] as ApplicationBarIconButton).IsEnabled = true;
            else
                (this.ApplicationBar.Buttons[1] as ApplicationBarIconButton).IsEnabled = false;

        }

        /// <summary>
        /// Treats currentBatter - 1 as the full batting order and truncates the roster to it after
        /// confirmation. Example: if currentBatter is 10 when the leadoff hitter comes back up, the
        /// roster becomes 9 spots. Anything below 7 is refused, matching the minimum team size. The
        /// current batter is then replaced so the new order starts again.
        /// </summary>
        private void ApplicationBarMenuItem_TopOrder_Click(object sender, EventArgs e)
        {
            if (this.IsHomeTeamBatting)
            {
                if (HomeTeam.currentBatter - 1 < 7) // so, the current batter is batting in slot 7, sounds reasonable.  So - 1 will be 6, which needs to be at least 7.
                {
                    MessageBox.Show("Cannot truncate roster on this batter.  Roster must have at least 7 players");
                    return;
                }

                if (MessageBox.Show( "Press OK if the batting order has cycled back to the leadoff hitter. " + HomeTeam.teamName + " Roster will be truncated to "
                         + (HomeTeam.currentBatter - 1).ToString() + " spots.", "Top of the Order?", MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                    return;

                HomeTeam.TopOfOrder();

                UIPlayer newbie = RunnerAt(MainPage.BasePosition.Batting);
                BallField.Children.Remove(newbie);
                NewBatter();
            }
            else
            {
                if (AwayTeam.currentBatter - 1 < 7) // so, the current batter is batting in slot 7, sounds reasonable.  So - 1 will be 6, which needs to be at least 7.
                {
                    MessageBox.Show("Cannot truncate roster on this batter.  Roster must have at least 7 players");
                    return;
                }

                if (MessageBox.Show("Press OK if the batting order has cycled back to the leadoff hitter. " + AwayTeam.teamName + " Roster will be truncated to "
                         + (AwayTeam.currentBatter - 1).ToString() + " spots.", "Top of the Order?", MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                    return;
                AwayTeam.TopOfOrder();

                UIPlayer newbie = RunnerAt(MainPage.BasePosition.Batting);
                BallField.Children.Remove(newbie);
                NewBatter();
            }

            // Reached only when a truncation happened, since the refusal and the cancel both
            // return early.
            SaveState(true);
        }

        private void OptionsMenuItem_Click(object sender, EventArgs e)
        {
            // Whether the license is a trial decides which of the buy and review buttons is shown.
            LicenseInformation license = new LicenseInformation();
            
            disableForPopups();

            // The popup shows the stored values; the check box is the inverse of bAdvancedMode,
            // and setting IsChecked fires the Checked or Unchecked handler, which stores that same
            // value back.
            gameLengthUI.Text = this.gameLengthInnings.ToString();

            if (bAdvancedMode)
                easyModeCheckBox.IsChecked = false;
            else
                easyModeCheckBox.IsChecked = true;

            if (license.IsTrial())
            {
                buyAppButton.Visibility = Visibility.Visible;
                reviewAppButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                buyAppButton.Visibility = Visibility.Collapsed;
                reviewAppButton.Visibility = Visibility.Visible;
            }
               

            this.OptionsPopup.IsOpen = true;
        }

        private void loadTeamDeleteButton_Click(object sender, RoutedEventArgs e)
        {
            // Only acts when a row is selected; the generic entry is not a stored file, so it
            // cannot be deleted.
            if (this.loadTeamListBox.SelectedIndex >= 0)
            {
                ListBoxItem itembeingdeleted = (ListBoxItem)this.loadTeamListBox.SelectedItem;
                string item = (string)itembeingdeleted.Content;

                if (item == "[Load Generic Team]")
                    return;

                if (MessageBox.Show("Are you sure you want to delete team '" + item + "'?", "Please Confirm", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    // Team files are named "team_" + team name + ".bin", the pattern
                    // LoadTeamPopup_Opened strips back off.
                    string toBeDeleted = "team_" + item + ".bin";
                    try
                    {
                        // A failed delete is ignored; the list is rebuilt either way from the
                        // files that remain.
                        this.storageObject.DeleteFile(toBeDeleted);
                    }
                    catch
                    {
                    }
                    this.LoadTeamPopup_Opened(sender, e);
                }

            }
        }

        private void loadTeamOKButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.loadTeamListBox.SelectedIndex < 0)
            {
                MessageBox.Show ("You must select a team before pressing 'OK'.");
            }
            else
            {
                ListBoxItem itemselected = (ListBoxItem)this.loadTeamListBox.SelectedItem;
                string item = (string)itemselected.Content;

                string teamLoadFileName = "team_" + item + ".bin"; 

                // The load popup closes first; the choice then goes to whichever caller popup is
                // open, and if both are open both loads run.
                this.LoadTeamPopup.IsOpen = false;


                if (this.NewGamePopup.IsOpen)
                {
                    newGameLoadTeam(teamLoadFileName);
                }

                if (this.TeamEditPopup.IsOpen)
                {
                    editPerformTeamLoad(teamLoadFileName);
                }
            }


        }

        private void loadTeamCancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.LoadTeamPopup.IsOpen = false;
        }

        private void LoadTeamPopup_Opened(object sender, EventArgs e)
        {
            // Lists every isolated-storage file that starts with "team_", dropping the 5-character
            // prefix and the ".bin" suffix, so "team_Tigers.bin" shows as "Tigers". A matching
            // name without ".bin" makes Substring throw, which the catch absorbs and which skips
            // the remaining files.
            this.loadTeamListBox.Items.Clear();
            try
            {
                string[] filenames = storageObject.GetFileNames();
                for (int i = 0; i < filenames.Length; i++)
                {
                    if (filenames[i].StartsWith("team_"))
                    {
                        string teamname = filenames[i].Substring(5);
                        teamname = teamname.Substring(0, teamname.IndexOf(".bin"));  //remove the .bin suffix
                        addListBoxItem(teamname);
                    } 
                }
            }
            catch
            {
            }
            
            // The generic entry is always added, last, even when reading storage fails.
            addListBoxItem("[Load Generic Team]");
        }

        private void addListBoxItem(string name)
        {
            ListBoxItem item = new ListBoxItem();
            // Each row is built by hand with white text at size 35, and its string Content is what
            // the OK and delete handlers read back.
            item.Foreground = new SolidColorBrush(Colors.White);
            item.FontSize = 35;
            item.Content = name;
            this.loadTeamListBox.Items.Add(item);
        }


        private void optionsCloseButton_Click(object sender, RoutedEventArgs e)
        {
            // The innings value is read from the text box, which the plus and minus buttons keep
            // within 1 to 12.
            enableAfterPopups();
            this.gameLengthInnings = Convert.ToInt32(gameLengthUI.Text);
            SaveOptions();

            this.OptionsPopup.IsOpen = false;
        }

        private void reviewAppButton_Click(object sender, RoutedEventArgs e)
        {
            // Opens the platform's review page for this app; used when the license is not a trial.
            MarketplaceReviewTask task = new MarketplaceReviewTask();
            task.Show();
        }

        private void buyAppButton_Click(object sender, RoutedEventArgs e)
        {
            // Opens the platform's store detail page for this app; used during a trial.
            MarketplaceDetailTask task = new MarketplaceDetailTask();
            task.ContentType = MarketplaceContentType.Applications;
            task.Show();
        }

        private void addInningsButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Adds one inning up to a cap of 12; text that is not a number is left unchanged.
                int value = Convert.ToInt32(this.gameLengthUI.Text);
                value++;
                if (value > 12)
                    value = 12;
                this.gameLengthUI.Text = value.ToString();
            }
            catch
            {
            }
        }

        private void subtractInningsButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Removes one inning down to a floor of 1; text that is not a number is left
                // unchanged.
                int value = Convert.ToInt32(this.gameLengthUI.Text);
                value--;
                if (value < 1)
                    value = 1;
                this.gameLengthUI.Text = value.ToString();
            }
            catch
            {
            }
        }

        private void easyModeCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // The box is labeled as easy mode, so checking it turns advanced mode off.
            this.bAdvancedMode = false;
        }

        private void easyModeCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            this.bAdvancedMode = true;
        }

        private void viewTutorialButton_Click(object sender, RoutedEventArgs e)
        {
            // Starts the tutorial, then saves the options and closes the popup the same way the
            // close button does, but without calling enableAfterPopups.
            do_Tutorial();
            this.gameLengthInnings = Convert.ToInt32(gameLengthUI.Text);
            SaveOptions();

            this.OptionsPopup.IsOpen = false;
        }

        private void ErrorPopup_Opened(object sender, EventArgs e)
        {
            //  color the fielder buttons with the fielding team's colors
            Brush bkg, fg;

            // The team not batting is the one fielding, so its colors go on the nine fielder
            // buttons.
            if (IsHomeTeamBatting)
            {
                bkg = AwayTeam.teamColor;
                fg = ContrastColor (AwayTeam.teamColor);
            }
            else
            {
                bkg = HomeTeam.teamColor;
                fg = ContrastColor (HomeTeam.teamColor);
            }

            ER_1.Background = bkg;
            ER_2.Background = bkg;
            ER_3.Background = bkg;
            ER_4.Background = bkg;
            ER_5.Background = bkg;
            ER_6.Background = bkg;
            ER_7.Background = bkg;
            ER_8.Background = bkg;
            ER_9.Background = bkg;

            ER_1.Foreground = fg;
            ER_2.Foreground = fg;
            ER_3.Foreground = fg;
            ER_4.Foreground = fg;
            ER_5.Foreground = fg;
            ER_6.Foreground = fg;
            ER_7.Foreground = fg;
            ER_8.Foreground = fg;
            ER_9.Foreground = fg;

        }

        private void ER_1_Click(object sender, RoutedEventArgs e)
        {
            // The nine fielder buttons differ only in the suffix passed, ", E1" through ", E9";
            // each charges an error on the runner in playerMoving, which must already be set when
            // the popup opens.
            playerMoving.moveToNewBase(true, MainPage.PlayResult.Error, ", E1");
            ER_CloseThePopup();
        }

        private void ER_2_Click(object sender, RoutedEventArgs e)
        {
            playerMoving.moveToNewBase(true, MainPage.PlayResult.Error, ", E2");
            ER_CloseThePopup();
        }

        private void ER_3_Click(object sender, RoutedEventArgs e)
        {
            playerMoving.moveToNewBase(true, MainPage.PlayResult.Error, ", E3");
            ER_CloseThePopup();
        }

        private void ER_4_Click(object sender, RoutedEventArgs e)
        {
            playerMoving.moveToNewBase(true, MainPage.PlayResult.Error, ", E4");
            ER_CloseThePopup();
        }

        private void ER_5_Click(object sender, RoutedEventArgs e)
        {
            playerMoving.moveToNewBase(true, MainPage.PlayResult.Error, ", E5");
            ER_CloseThePopup();
        }

        private void ER_6_Click(object sender, RoutedEventArgs e)
        {
            playerMoving.moveToNewBase(true, MainPage.PlayResult.Error, ", E6");
            ER_CloseThePopup();
        }

        private void ER_7_Click(object sender, RoutedEventArgs e)
        {
            playerMoving.moveToNewBase(true, MainPage.PlayResult.Error, ", E7");
            ER_CloseThePopup();
        }

        private void ER_8_Click(object sender, RoutedEventArgs e)
        {
            playerMoving.moveToNewBase(true, MainPage.PlayResult.Error, ", E8");
            ER_CloseThePopup();
        }

        private void ER_9_Click(object sender, RoutedEventArgs e)
        {
            playerMoving.moveToNewBase(true, MainPage.PlayResult.Error, ", E9");
            ER_CloseThePopup();
        }

        private void ER_Cancel_Button_Click(object sender, RoutedEventArgs e)
        {
            // Cancel calls moveToNewBase with false, PlayResult.None and an empty suffix, so no
            // error is recorded.
            playerMoving.moveToNewBase(false, MainPage.PlayResult.None, "");
            ER_CloseThePopup();
        }

        private void ER_CloseThePopup()
        {
            // Page controls are re-enabled before the popup closes, for every fielder button and
            // for cancel.
            enableAfterPopups();
            this.ErrorPopup.IsOpen = false;
        }


    }
}
