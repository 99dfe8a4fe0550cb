/*
 * Turns the runners placed on the field into score-sheet entries, runs, outs, innings and new
 * batters. The field canvas holds one UIPlayer marker per runner or batter, and each marker's
 * onBase value says where it stands. Accepting a play first records it on the batting team's score
 * sheet while the markers are still in place. It then scores and removes runners at home, removes
 * out markers and counts outs, and either starts a new inning (which clears the field) or brings
 * up a new batter. The inning, outs and scores live only as text in InningUI, OutsUI, HomeScoreUI
 * and AwayScoreUI, and are read back with Convert.ToInt32 whenever they are needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Controls.Primitives;


namespace ScoreHelper
{
	public partial class MainPage : PhoneApplicationPage
	{
		public String BaseName(BasePosition loc)
		{
			// Gives the long word for a base position. Any value not tested here comes back as
			// "unknown".
			if (loc == BasePosition.First)
				return "first";
			if (loc == BasePosition.Second)
				return "second";
			if (loc == BasePosition.Third)
				return "third";
			if (loc == BasePosition.Home)
				return "home";
			if (loc == BasePosition.Batting)
				return "batting";
			if (loc == BasePosition.Out)
				return "out";
			if (loc == BasePosition.Limbo)
				return "limbo";
			if (loc == BasePosition.Bench)
				return "bench";
			return "unknown";
		}

		/// <summary>
		/// Short label for a base position. Bench gives an empty string, so a benched player shows
		/// no label, and any value not tested gives "unk".
		/// </summary>
		public static String ShortBaseName(BasePosition loc)
		{
			if (loc == BasePosition.First)
				return "1st";
			if (loc == BasePosition.Second)
				return "2nd";
			if (loc == BasePosition.Third)
				return "3rd";
			if (loc == BasePosition.Home)
				return "home";
			if (loc == BasePosition.Batting)
				return "bat";
			if (loc == BasePosition.Out)
				return "out";
			if (loc == BasePosition.Limbo)
				return "limbo";
			if (loc == BasePosition.Bench)
				return "";
			return "unk";
		}

		/// <summary>
		/// Display name for a play result. BatterOut and RunnerOut both read "Out", and any value
		/// not tested here, such as None, gives an empty string.
		/// </summary>
		public static String ResultToString(PlayResult res)
		{
			if (res == PlayResult.Balk)
				return "Balk";
			if (res == PlayResult.BallInPlay)
				return "In Play";
			if (res == PlayResult.BatterOut)
				return "Out";
			if (res == PlayResult.CatcherInt)
				return "Catcher Interference";
			if (res == PlayResult.Double)
				return "Double";
			if (res == PlayResult.DroppedThird)
				return "Dropped Third Strike";
			if (res == PlayResult.Error)
				return "Error";
			if (res == PlayResult.FieldersChoice)
				return "Fielders Choice";
			if (res == PlayResult.PickOff)
				return "Picked Off";
			if (res == PlayResult.CaughtStealing)
				return "Caught Stealing";
			if (res == PlayResult.Homerun)
				return "Home Run";
			if (res == PlayResult.PassedBall)
				return "Passed Ball";
			if (res == PlayResult.RunnerOut)
				return "Out";
			if (res == PlayResult.Single)
				return "Single";
			if (res == PlayResult.HitByPitch)
				return "Hit By Pitch";
			if (res == PlayResult.StolenBase)
				return "Stolen Base";
			if (res == PlayResult.Triple)
				return "Triple";
			if (res == PlayResult.WildPitch)
				return "Wild Pitch";
			if (res == PlayResult.SacFly)
				return "Sacrifice Fly";
			if (res == PlayResult.Sacrifice)
				return "Sacrifice";
			if (res == PlayResult.KSwinging)
				return "Strikeout Swinging";
			if (res == PlayResult.KLooking)
				return "Strikeout Looking";
			if (res == PlayResult.Walk)
				return "Walk";

			return "";

		}

		/// <summary>
		/// Scoresheet abbreviation for a play result, with the same fallback to an empty string as
		/// ResultToString.
		/// </summary>
		public static String ResultToShortString(PlayResult res)
		{
			if (res == PlayResult.Balk)
				return "BK";
			if (res == PlayResult.BallInPlay)
				return "bip";
			if (res == PlayResult.BatterOut)
				return "Out";
			if (res == PlayResult.CatcherInt)
				return "CI";
			if (res == PlayResult.Double)
				return "2B";
			if (res == PlayResult.DroppedThird)
				return "KD3";
			if (res == PlayResult.Error)
				return "E";
			if (res == PlayResult.FieldersChoice)
				return "FC";
			if (res == PlayResult.PickOff)
				return "PO";
			if (res == PlayResult.CaughtStealing)
				return "CS";
			if (res == PlayResult.Homerun)
				return "HR";
			if (res == PlayResult.PassedBall)
				return "PB";
			if (res == PlayResult.RunnerOut)
				return "Out";
			if (res == PlayResult.Single)
				return "1B";
			if (res == PlayResult.HitByPitch)
				return "HBP";
			if (res == PlayResult.StolenBase)
				return "SB";
			if (res == PlayResult.Triple)
				return "3B";
			if (res == PlayResult.WildPitch)
				return "WP";
			if (res == PlayResult.SacFly)
				return "SF";
			if (res == PlayResult.Sacrifice)
				return "SAC";
			if (res == PlayResult.KSwinging)
				return "K";
			if (res == PlayResult.KLooking)
				return "T";
			if (res == PlayResult.Walk)
				return "BB";

			return "";

		}

		// Find the UI item that matches the base we've requested, or null if no one at that base
		public UIPlayer RunnerAt(BasePosition loc)
		{
			// Checks the children in canvas order and returns the first marker at that base. Every
			// child is cast to UIPlayer, so the field must hold nothing else.
			int ii;
            for (ii = 0; ii < BallField.Children.Count; ii++)
            {
				UIPlayer player = (UIPlayer)BallField.Children[ii];
				if (player.onBase == loc)
					return player;
            }

			return null;
		}

		// Find the UI item that's at the location of pt.  This is so req'd for started positions
		public UIPlayer RunnerAt(System.Windows.Point pt)
		{
			// Matches a marker only when its Canvas left and top equal the point's X and Y
			// exactly; there is no tolerance for near misses.
			int ii;
			for (ii = 0; ii < BallField.Children.Count; ii++)
			{
				UIPlayer player = (UIPlayer)BallField.Children[ii];
				double left;
				double top;

				left = Canvas.GetLeft(player);
				top = Canvas.GetTop(player);

				System.Windows.Point that_pt = new System.Windows.Point(left, top);

				if (that_pt == pt)
					return player;
			}

			return null;
			
		}

		private void homerYesButton_Click(object sender, RoutedEventArgs e)
		{
			// The homer popup confirms a home run for the marker still in the batting spot. If
			// there is none, the popup just closes.
			UIPlayer player = RunnerAt(BasePosition.Batting); 

			if (player != null)
				player.HomeRun();

			enableAfterPopups();
			HomerPopup.IsOpen = false;
		}

		private void homerNoButton_Click(object sender, RoutedEventArgs e)
		{
			enableAfterPopups();
			HomerPopup.IsOpen = false;
		}

		/// <summary>
		/// Called when the third out is made. bBatterStillUp is true when the out came while the
		/// batter's at-bat was still going.
		/// </summary>
		private void NewInning(Boolean bBatterStillUp = false)
		{
			// The inning text is advanced before the game-end check runs, so that check looks at
			// the inning about to start.
			doNewInningWork();

			// If the game is over, CheckForGameEnd has already opened the shared popup with "Game
			// Over", so the "Three Outs" message is skipped.
			if (CheckForGameEnd(true))
				return;

			// The checkbox stays hidden from the user and serves only as a flag that the OK
			// handler reads later.
			if (bBatterStillUp)
			{

				sameBatterCheckBox.Visibility = Visibility.Visible;
				sameBatterCheckBox.IsChecked = true;

			}
			else
			{
				sameBatterCheckBox.Visibility = Visibility.Collapsed;
				sameBatterCheckBox.IsChecked = false;
			}

			disableForPopups();
			newInningHeadingText.Text = "Three Outs";
            // InningUI already shows the new inning here. For example, after the top of the 2nd
            // ends, "Bot 2nd" becomes "Moving to the bottom of the 2nd".
            string blurb = "Moving to " + InningUI.Text;
			blurb = blurb.Replace("Top", "the top of the");
			blurb = blurb.Replace("Bot", "the bottom of the");
			newInningMessageText.Text = blurb;
			NewInningPopup.IsOpen = true;
			

		}

		private void newInningOKButton_Click(object sender, RoutedEventArgs e)
		{

			// A bit of a hack - I check to see if the hidden checkBox  is checked and don't let them do the default behaviour if it is checked.
			// I should find a way to suppress the click on the popup instead.
			if (sameBatterCheckBox.IsChecked == true)
			{
				// IsHomeTeamBatting already refers to the new half-inning. So when the home team
				// is now up, the team whose at-bat was cut off is the away team, and that team's
				// RewindBatter is called.
				if (IsHomeTeamBatting)
					AwayTeam.RewindBatter();
				else
					HomeTeam.RewindBatter();
				
			}
			enableAfterPopups();
			NewInningPopup.IsOpen = false;
		}

		private void doNewInningWork()
		{
			// Resets the out count, empties the field and moves InningUI and IsHomeTeamBatting to
			// the next half-inning.
			OutsUI.Text = "0";

			// clear the field
			int nOldKids = BallField.Children.Count;
			int ii;

			// Always removes child 0, as many times as there were children at the start, so the
			// shrinking collection never leaves an index out of range.
			for (ii = 0; ii < nOldKids; ii++)
			{
				UIElement element = BallField.Children[0];
				BallField.Children.Remove(element);
			}

			// move to the next inning innings
			if (InningUI.Text == "Starting")
			{
				// The game starts with the away team batting, as in the top of the 1st.
				InningUI.Text = "Top 1st";
				IsHomeTeamBatting = false;
			}
			else if (InningUI.Text == "Top 1st")
			{
				InningUI.Text = "Bot 1st";
				IsHomeTeamBatting = true;
			}
			else if (InningUI.Text == "Bot 1st")
			{
				InningUI.Text = "Top 2nd";
				IsHomeTeamBatting = false;
			}
			else if (InningUI.Text == "Top 2nd")
			{
				InningUI.Text = "Bot 2nd";
				IsHomeTeamBatting = true;
			}
			else if (InningUI.Text == "Bot 2nd")
			{
				InningUI.Text = "Top 3rd";
				IsHomeTeamBatting = false;
			}
			else if (InningUI.Text == "Top 3rd")
			{
				InningUI.Text = "Bot 3rd";
				IsHomeTeamBatting = true;
			}
			else if (InningUI.Text == "Bot 3rd")
			{
				InningUI.Text = "Top 4th";
				IsHomeTeamBatting = false;
			}
			else
			{
				// Covers the 4th inning onward by parsing the number between the space and the
				// two-letter suffix. For example, "Bot 4th" gives "4th", then "4", and becomes
				// "Top 5th". A "Top" inning keeps its number and only switches to "Bot".
				string haveI = InningUI.Text.Substring(InningUI.Text.IndexOf(' ') + 1);
				
				haveI = haveI.Substring(0, haveI.Length - 2);

				int currentI = Convert.ToInt32(haveI);

				string prefix;
				if (InningUI.Text.StartsWith("Top"))
				{
					prefix = "Bot ";
					IsHomeTeamBatting = true;
				}
				else
				{
					prefix = "Top ";
					IsHomeTeamBatting = false;
					currentI++;
				}

				InningUI.Text = prefix + currentI.ToString() + "th";

			}
		}
		/// <summary>
		/// Writes the current play to the batting team's score sheet. It must run before
		/// acceptButton_Click removes the scoring and out markers, because it reads them from the
		/// field. It expects InningUI in the "Top 3rd" form so the inning number can be parsed.
		/// </summary>
		private void StorePlayResult()
		{
			int nOuts;

			string haveI = InningUI.Text.Substring(InningUI.Text.IndexOf(' ') + 1);
			haveI = haveI.Substring(0, haveI.Length - 2);
			int whichI = Convert.ToInt32(haveI);

			// If no detailed text was set for this play, the summary text is used instead. Double
			// and triple plays get a "DP " or "TP " prefix.
			if (currentPlayText == "")
				currentPlayText = PlaySummary.Text;

			if (PlaySummary.Text == "Double Play")
	            currentPlayText = "DP " + currentPlayText;

			if (PlaySummary.Text == "Triple Play")
				currentPlayText = "TP " + currentPlayText;


			// Score hack time- There are two circumstances where homeplate players don't count as scoring

			int runnerCount=0;
			int ii;
			// Runners at home are credited to the batter only for these results. Any other result,
			// such as an error or a wild pitch, records 0 runs in the batter's square.
			if (currentPlayResult == PlayResult.Single ||
				currentPlayResult == PlayResult.Double ||
				currentPlayResult == PlayResult.Triple ||
				currentPlayResult == PlayResult.Homerun ||
				currentPlayResult == PlayResult.HitByPitch ||
				currentPlayResult == PlayResult.Walk ||
				currentPlayResult == PlayResult.FieldersChoice ||
				currentPlayResult == PlayResult.Sacrifice ||
				currentPlayResult == PlayResult.SacFly)
			{
				for (ii = BallField.Children.Count -1; ii >= 0; ii--)
				{
					UIPlayer player = (UIPlayer)BallField.Children[ii];
					if (player.onBase == BasePosition.Home)
						runnerCount++;

				}
			}

			// 2) Walks don't get credit for more than 1 run- the others do though
			if (currentPlayResult == PlayResult.Walk ||
				currentPlayResult == PlayResult.HitByPitch)
			{
				// A walk or hit-by-pitch with three runners at home still records 1 run, not 3.
				runnerCount = Math.Min(runnerCount, 1);

			}

			

			if (IsHomeTeamBatting)
			{
				// No marker left in the batting spot means the at-bat ended on this play, so a new
				// square is made for the current batter. BattingPosition() is 1-based, which is
				// why 1 is subtracted to index the Roster.
				if (RunnerAt(BasePosition.Batting) == null)
				{
					ScoreSheetSquare child = new ScoreSheetSquare();

					child.SetResultInfo(nBalls, nStrikes, runnerCount, currentPlayResult, currentPlayText);
					child.SetInningAndSpot(IsHomeTeamBatting, HomeTeam.BattingPosition(), whichI);
					child.SetPlayer(HomeTeam.Roster[HomeTeam.BattingPosition()-1]);
					

					homeScoreSheet.AddToSheet(child);
				}


				// nOuts starts from the outs already shown and counts up as each out marker is
				// found. This gives each runner's out its number in the inning.
				nOuts = Convert.ToInt32(OutsUI.Text);

				UIPlayer player;
				// Now add the base stuff for the runners who reached this time around
				for (ii = BallField.Children.Count - 1; ii >= 0; ii--)
				{
					player = (UIPlayer)BallField.Children[ii];

					if (player.onBase == BasePosition.Home ||
						player.onBase == BasePosition.Third ||
						player.onBase == BasePosition.Second ||
						player.onBase == BasePosition.First)
					{
						// Each runner's square is updated to the base the runner reached, found by
						// player lookup. If the runner has no square on this sheet, it is skipped.
						ScoreSheetSquare runnerSquare = homeScoreSheet.GetPlayerSquare(player.playerInfo);

						if (runnerSquare != null)
						{
							runnerSquare.SetMaxBase(player.onBase);
							homeScoreSheet.UpdateSquare(runnerSquare);
						}
					}

					if (player.onBase == BasePosition.Out)
					{
						ScoreSheetSquare runnerSquare = homeScoreSheet.GetPlayerSquare(player.playerInfo);
						PlayResult outPlayResult = PlayResult.None;

						// A fielder's choice is carried over to the runner's out. For RunnerOut,
						// only the play texts "picked off" and "caught stealing" map to a specific
						// cause; anything else is recorded as None.
						if (currentPlayResult == PlayResult.FieldersChoice)
						{
							outPlayResult = currentPlayResult;
						}
						else if (currentPlayResult == PlayResult.RunnerOut &&
							currentPlayText == "picked off")
						{
							outPlayResult = PlayResult.PickOff;
						}
						else if (currentPlayResult == PlayResult.RunnerOut &&
							currentPlayText == "caught stealing")
						{
							outPlayResult = PlayResult.CaughtStealing;
						}

						if (runnerSquare != null)
						{
							// Outs past the third are still marked as outs but numbered 0. For
							// example, with 2 outs shown and two runners out, the first gets out 3
							// and the second gets 0.
							if (nOuts < 3)
							{
								nOuts++;
								runnerSquare.SetOut(true, nOuts, outPlayResult);
							}
							else
							{
								runnerSquare.SetOut(true, 0, PlayResult.None);
							}
							homeScoreSheet.UpdateSquare(runnerSquare);
						}
					}
				}

			}
			else
			{
				// Away Team
				if (RunnerAt(BasePosition.Batting) == null)
				{
					ScoreSheetSquare child = new ScoreSheetSquare();

					child.SetResultInfo(nBalls, nStrikes, runnerCount, currentPlayResult, currentPlayText);
					child.SetInningAndSpot(IsHomeTeamBatting, AwayTeam.BattingPosition(), whichI);
					child.SetPlayer(AwayTeam.Roster[AwayTeam.BattingPosition() - 1]);
					

					awayScoreSheet.AddToSheet(child);
				}


				nOuts = Convert.ToInt32(OutsUI.Text);

				// Now add the base stuff for the runners who reached this time around
				for (ii = BallField.Children.Count - 1; ii >= 0; ii--)
				{
					UIPlayer player = (UIPlayer)BallField.Children[ii];

					if (player.onBase == BasePosition.Home ||
						player.onBase == BasePosition.Third ||
						player.onBase == BasePosition.Second ||
						player.onBase == BasePosition.First)
					{
						ScoreSheetSquare runnerSquare = awayScoreSheet.GetPlayerSquare(player.playerInfo);

						if (runnerSquare != null)
						{
							runnerSquare.SetMaxBase(player.onBase);
							awayScoreSheet.UpdateSquare(runnerSquare);
						}
					}

					if (player.onBase == BasePosition.Out)
					{
						ScoreSheetSquare runnerSquare = awayScoreSheet.GetPlayerSquare(player.playerInfo);
						PlayResult outPlayResult = PlayResult.None;

						if (currentPlayResult == PlayResult.FieldersChoice)
						{
							outPlayResult = currentPlayResult;
						}
						else if (currentPlayResult == PlayResult.RunnerOut &&
							currentPlayText == "picked off")
						{
							outPlayResult = PlayResult.PickOff;
						}
						else if (currentPlayResult == PlayResult.RunnerOut &&
							currentPlayText == "caught stealing")
						{
							outPlayResult = PlayResult.CaughtStealing;
						}

						if (runnerSquare != null)
						{
							if (nOuts < 3)
							{
								nOuts++;
								runnerSquare.SetOut(true, nOuts, outPlayResult);
							}
							else
							{
								runnerSquare.SetOut(true, 0, PlayResult.None);
							}
							awayScoreSheet.UpdateSquare(runnerSquare);
						}
					}
				}
			}
		}


		private void acceptButton_Click(object sender, EventArgs e)
		{
			// Assumes the batter is done unless a marker is still in the batting spot.
			bool bForceNewBatter = true;

			// The score sheet is updated first, while runners at home and out markers are still on
			// the field.
			StorePlayResult();

			int ii;
			// Walks backward so that removing a scored runner does not shift the children not yet
			// visited.
			for (ii = BallField.Children.Count - 1 ; ii >= 0; ii--)
			{
				UIPlayer player = (UIPlayer)BallField.Children[ii];

				if (player.onBase == BasePosition.Batting)
					bForceNewBatter = false;

				if (player.onBase == BasePosition.Home)
				{
					if (IsHomeTeamBatting)
						incrementHomeScore();
					else
						incrementAwayScore();

					BallField.Children.Remove(player);
				}
			}

			// Only read the flag if I'm not already sure
			if (bForceNewBatter == true)
			{
				if (RunnerAt(BasePosition.Batting) != null)
					bForceNewBatter = false;
			}

			// Increment the outs (if needed)
			Boolean bOutCreated = false;
			// Stops after the first call that reports a third out. NewInning has by then emptied
			// the field, so continuing would index children that no longer exist.
			for (ii = BallField.Children.Count - 1 ; !bOutCreated && ii >= 0; ii--)
			{
				UIPlayer player = (UIPlayer)BallField.Children[ii];

				if (player.onBase == BasePosition.Out)
				{
					BallField.Children.Remove(player);

					// the new inning function forces a new batter as well.	
					bOutCreated = incrementOuts(bForceNewBatter);
				}
			}

			ResultingPlay.Text = "";
			PlaySummary.Text = "";
			currentPlayText = "";

			// Outside an inning change, a new batter comes up only when the at-bat ended.
			// Otherwise, the same batter stays and only the game-end check runs.
			if (bForceNewBatter || bOutCreated)
				NewBatter();
			else
				CheckForGameEnd(false);


			SaveState(true);

			AcceptPlayButton.Visibility = Visibility.Collapsed;
			UpdateUndoRedoButtons();

		}

		private void NewBatter()
		{
			// Clears the count and the ball-in-play and fielder's-choice flags, then places a
			// marker for the batting team's next hitter.
			nBalls = 0;
			nStrikes = 0;

			currentPlayResult = PlayResult.None;

			BallsButton.IsEnabled = true;
			StrikesButton.IsEnabled = true;
			bFieldersChoice = false;

			bBallInPlay = false;
			bUserChoseBallInPlay = false;
			
			ResultingPlay.Text = "";
			PlaySummary.Text = "";
			currentPlayText = "";

			AcceptPlayButton.Visibility = Visibility.Collapsed;
			UpdateUndoRedoButtons();
			
			RosterPlayer info;
			int battingNumber;
			UIPlayer player = new UIPlayer();

			if (IsHomeTeamBatting)
			{
				info = HomeTeam.GetNextBatter();
				battingNumber = HomeTeam.BattingPosition();
				HomeTeam.OnDeckBatter();
				HomeTeam.InHoleBatter();

			}
			else
			{
				info = AwayTeam.GetNextBatter();
				battingNumber = AwayTeam.BattingPosition();
				AwayTeam.OnDeckBatter();
				AwayTeam.InHoleBatter();
			}

			// battingNumber is read after GetNextBatter, so it is the order spot of the batter now
			// coming up.
			BattingPositionLabel.Text = "Batting " + ToOrdinal(battingNumber) + ":";

			player.SetInfo(info, battingNumber);
			PlayerNumber.Text = info.jerseyNumber.ToString();
			PlayerInfo.Text = info.playerName;

			player.fieldPage = this;

			if (IsHomeTeamBatting)
			{
				player.Background = HomeTeam.teamColor;
				player.BorderBrush = HomeTeam.teamColor;
				// ContrastColor is used for text over the team color so the text stays readable on
				// it.
				player.Foreground = ContrastColor(HomeTeam.teamColor);

				PlayerNumber.Background = HomeTeam.teamColor;
				PlayerInfo.Background = HomeTeam.teamColor;

				PlayerNumber.Foreground = ContrastColor(HomeTeam.teamColor);
				PlayerInfo.Foreground = ContrastColor(HomeTeam.teamColor);

				PlayerInfo.SelectionForeground = ContrastColor(PlayerInfo.SelectionBackground);
			}
			else
			{
				player.Background = AwayTeam.teamColor;
				player.BorderBrush = AwayTeam.teamColor;
				player.Foreground = ContrastColor(AwayTeam.teamColor);

				PlayerNumber.Background = AwayTeam.teamColor;
				PlayerInfo.Background = AwayTeam.teamColor;

				PlayerNumber.Foreground = ContrastColor(AwayTeam.teamColor);
				PlayerInfo.Foreground = ContrastColor(AwayTeam.teamColor);
			}

			PlayerInfo.SelectionForeground = ContrastColor(PlayerInfo.SelectionBackground);

			BallField.Children.Add(player);
			// The marker is added to the field before BatterUp is called on it.
			player.BatterUp();

			UpdateBallAndStrikeButtons();

			// In the final inning or later, a home lead ends the game as soon as the next home
			// batter would come up.
			if (IsHomeTeamBatting)
				CheckForGameEnd();
		}

		// If the game should end gracefully, return true
		private Boolean CheckForGameEnd(bool bNewInning = false)
		{
			int currentI;
			int homeScore;
			int awayScore;

			// Substring(4) skips the "Top " or "Bot " prefix and the last two characters are
			// dropped. For example, "Bot 9th" gives 9.
			string haveI = InningUI.Text.Substring(4);
			haveI = haveI.Substring(0, haveI.Length - 2);
			currentI = Convert.ToInt32(haveI);

			// Not at game end
			if (currentI < gameLengthInnings)
				return false;

			// Top of the final inning- we can't possibly end this in the home team's favor
			if (currentI == gameLengthInnings && IsHomeTeamBatting == false)
				return false;

			homeScore = Convert.ToInt32(HomeScoreUI.Text);
			awayScore = Convert.ToInt32(AwayScoreUI.Text);

			Boolean bGameEnds = false;

			// Here the inning has already advanced when this is called from NewInning. So with 9
			// innings, if the top of the 9th ends with the home team ahead, the text reads "Bot
			// 9th" with the home team batting, and the game ends.
			if (IsHomeTeamBatting && homeScore > awayScore)		// bottom of final inning, home team takes lead
				bGameEnds = true;

			// With 9 innings, if the bottom of the 9th ends with the away team ahead, the text
			// reads "Top 10th", and this check ends the game. A tie returns false, so play
			// continues into extra innings.
			if (bNewInning && IsHomeTeamBatting == false && awayScore > homeScore)	// end of top of inning, visitors have lead
				bGameEnds = true;

			if (bGameEnds)
			{
				sameBatterCheckBox.Visibility = Visibility.Collapsed;
				sameBatterCheckBox.IsChecked = false;

				disableForPopups();
				newInningHeadingText.Text = "Game Over";
				// The winner shown is the away team only if it leads; in every other case the home
				// team is shown.
				if (awayScore > homeScore)
				{
					newInningMessageText.Text = "Winner:\r\n" + AwayTeam.teamName;
				}
				else
				{
					newInningMessageText.Text = "Winner:\r\n" + HomeTeam.teamName;
				}
				NewInningPopup.IsOpen = true;

			}
			return bGameEnds;
		}

		// We return true if this is the 3rd out
		// We are passed the results if the current batter's at bat is over or not
		private Boolean incrementOuts(Boolean bBatterFinished = true)
		{
			// On reaching 3, OutsUI is not set to 3, because NewInning resets it to "0". The
			// inverse of bBatterFinished tells NewInning whether the batter was still up.
			int currentOuts = Convert.ToInt32(OutsUI.Text);
			currentOuts = currentOuts + 1;

			if (currentOuts >= 3)
			{
				NewInning(!bBatterFinished);
				return true;
			}

			OutsUI.Text = currentOuts.ToString();

			return false;
		}

		private void incrementHomeScore()
		{
			// The score lives only as text in HomeScoreUI, so it is parsed, incremented and
			// written back.
			int currentScore = Convert.ToInt32(HomeScoreUI.Text);
			currentScore = currentScore + 1;

			HomeScoreUI.Text = currentScore.ToString();
		}

		private void incrementAwayScore()
		{
			int currentScore = Convert.ToInt32(AwayScoreUI.Text);
			currentScore = currentScore + 1;

			AwayScoreUI.Text = currentScore.ToString();
		}

		/// <summary>
		/// Builds placeholder teams: 11 players with jersey numbers 1 to 11 and names such as "Away
		/// Batter 3". Away is blue and home is red. ResetOrder is called only after the roster is
		/// filled.
		/// </summary>
		private void ResetTeams(bool resetHome, bool resetAway)
		{
			int ii;

			if (resetAway)
			{
				AwayTeam = new Team();
				AwayTeam.isHomeTeam = false;
				AwayTeam.teamName = "Away";
				AwayTeam.teamColor = new SolidColorBrush(Colors.Blue);
				AwayTeam.rosterSize = 11;

				for (ii = 0; ii < AwayTeam.rosterSize; ii++)
				{
					AwayTeam.Roster[ii] = new RosterPlayer();
					AwayTeam.Roster[ii].jerseyNumber = ii+1;
					AwayTeam.Roster[ii].playerName = "Away Batter " + (ii+1).ToString();
				}

				AwayTeam.ResetOrder();
			}
			if (resetHome)
			{
				HomeTeam = new Team();
				HomeTeam.isHomeTeam = true;
				HomeTeam.teamName = "Home";
				HomeTeam.teamColor = new SolidColorBrush(Colors.Red);
				HomeTeam.rosterSize = 11;

				for (ii = 0; ii < HomeTeam.rosterSize; ii++)
				{
					HomeTeam.Roster[ii] = new RosterPlayer();
					HomeTeam.Roster[ii].jerseyNumber = ii+1;
					HomeTeam.Roster[ii].playerName = "Home Batter " + (ii+1).ToString();
				}

				HomeTeam.ResetOrder();

			}
			// Set even when both flags are false and no team was rebuilt.
			bTeamsExist = true;

		}

	}
}
