/*
 * Drives plays by dragging the batter or a runner between named spots (batting, first, second,
 * third, home, out, limbo) and picking a choice in the popup that opens. It then checks the
 * written play in ResultingPlay and PlaySummary, the OK that accepts it, and the score, outs and
 * inning labels. A play is applied only when AcceptPlayButton is tapped, and that button is absent
 * while a runner waits in limbo. Later tests cover the half-inning change after the third out, End
 * Inning from the menu, and the end of a one-inning game set through SetOptions.
 */
using Xunit;

namespace ScoreHelper.Tests
{
    /// <summary>Moving the batter and runners, accepting plays, outs and innings.</summary>
    public class PlayTests : PageTest
    {
        /// <summary>
        /// Re-reads the screen on every use, so each assertion sees the state after the previous
        /// tap.
        /// </summary>
        string Screen => phone.Show();

        [Fact]
        public void BatterReachingBaseOffersTheHitsThatBaseAllowsAndWritesThePlay()
        {
            StartGame();
            phone.Drag("batting", "first");
            // Reaching first offers 1B and HBP, while 2B and FC are shown disabled here.
            Assert.Contains("BA_1B_Button: 1B", Screen);
            Assert.Contains("BA_2B_Button: 2B (disabled)", Screen);
            Assert.Contains("BA_HBP_Button: HBP", Screen);
            Assert.Contains("BA_FC_Button: FC (disabled)", Screen);

            // Cancel leaves the batter at the plate with nothing recorded.
            phone.Tap("BA_Cancel_Button");
            Assert.Contains("runner #1 batting", Screen);

            phone.Drag("batting", "first");
            phone.Tap("BA_1B_Button");

            Assert.Contains("#1 Away Batter 1 advances to first on single", Text("ResultingPlay"));
            Assert.Equal("Single", Text("PlaySummary"));
            Assert.Contains("AcceptPlayButton: OK", Screen);
        }

        [Fact]
        public void EasyModeMovesTheBatterWithNoPopup()
        {
            StartGame();
            // SetOptions keeps nine innings and ticks Easy Mode.
            SetOptions(9, easyMode: true);

            phone.Drag("batting", "second");

            Assert.False(IsOpen("BatterAdvancePopup"));
            Assert.Contains("runner #1 on second", Screen);
            Assert.Contains("AcceptPlayButton: OK", Screen);
        }

        [Fact]
        public void BatterOutRecordsTheFieldingNotation()
        {
            StartGame();
            phone.Drag("batting", "out");
            // Picking a fielder and then cancelling discards the notation and keeps batter 1 up.
            Tap("BO_6", "BO_Cancel_Button");
            Assert.Contains("runner #1 batting", Screen);

            phone.Drag("batting", "out");
            // Fielders tapped in order are joined with hyphens, so 6, 4, 3 give 6-4-3.
            Tap("BO_6", "BO_4", "BO_3");
            Assert.Equal("6-4-3", Text("BO_Result"));
            Tap("BO_OK_Button");
            Assert.Contains("#1 Away Batter 1 out, 6-4-3", Text("ResultingPlay"));

            // The out counts only once the play is accepted, and then the next batter comes up.
            phone.Tap("AcceptPlayButton");
            Assert.Equal("1", Text("OutsUI"));
            Assert.Contains("runner #2 batting", Screen);
        }

        [Fact]
        public void FieldingNotationMarksUnassistedOutsAndBallTypes()
        {
            StartGame();
            phone.Drag("batting", "out");
            Assert.Contains("BO_OK_Button: OK (disabled)", Screen);

            // A lone fielder on a ground ball reads 3U; Fly swaps this for the F prefix (F3), and
            // Ground brings back 3U.
            phone.Tap("BO_3");
            Assert.Equal("3U", Text("BO_Result"));
            phone.Tap("BO_Fly_RadioButton");
            Assert.Equal("F3", Text("BO_Result"));
            phone.Tap("BO_Ground_RadioButton");
            Assert.Equal("3U", Text("BO_Result"));
            // A second fielder drops the U: 3 then 6 reads 3-6.
            phone.Tap("BO_6");
            Assert.Equal("3-6", Text("BO_Result"));

            // Clear empties the fielders but keeps the ball-type letter, L for Line, and OK is
            // disabled again until a fielder is picked.
            Tap("BO_Line_RadioButton", "BO_Clear_Button");
            Assert.Equal("L", Text("BO_Result"));
            Assert.Contains("BO_OK_Button: OK (disabled)", Screen);
            phone.Tap("BO_8");
            Assert.Equal("L8", Text("BO_Result"));
            // Pop changes only the prefix, so L8 becomes P8.
            phone.Tap("BO_Pop_RadioButton");
            Assert.Equal("P8", Text("BO_Result"));

            // Interference replaces the fielding notation in the written play.
            Tap("BO_INT_Button", "BO_OK_Button");
            Assert.Contains("#1 Away Batter 1 out, interference", Text("ResultingPlay"));
        }

        [Fact]
        public void SacrificeIsOfferedOnlyWithRunnersOnAndFewerThanTwoOuts()
        {
            StartGame();
            // With the bases empty and no outs, the sacrifice box is not shown.
            phone.Drag("batting", "out");
            Assert.DoesNotContain("BO_SAC_CheckBox", Screen);
            phone.Tap("BO_Cancel_Button");

            Hit("third", "BA_3B_Button");
            phone.Drag("batting", "out");
            // With a runner on third and none out, ticking SAC on F8 makes the play a Sacrifice
            // Fly, and the runner is sent home before accepting. Batter 2's line then reads 0/0
            // with 1 RBI, so the sacrifice is not an at-bat.
            Tap("BO_Fly_RadioButton", "BO_8", "BO_SAC_CheckBox", "BO_OK_Button");
            Assert.Equal("Sacrifice Fly", Text("PlaySummary"));
            phone.Drag("third", "home");
            phone.Tap("AcceptPlayButton");
            Assert.Contains("#2 Away Batter 2: 0/0, 0 R, 1 RBI", BoxScore());

            // After this strikeout there are two outs and the run has emptied the bases, so the
            // box stays hidden.
            StrikeOut();
            phone.Drag("batting", "out");
            Assert.DoesNotContain("BO_SAC_CheckBox", Screen);
        }

        [Fact]
        public void RunnerAdvancesOnAStealAndRunnersAheadAreForcedOn()
        {
            StartGame();
            Hit("first", "BA_1B_Button");
            // Dragging a runner rather than the batter opens the runner popup.
            phone.Drag("first", "second");
            Assert.True(IsOpen("RunnerAdvancePopup"));
            phone.Tap("RA_SB_Button");
            Assert.Contains("#1 Away Batter 1 steals second", Text("ResultingPlay"));
            Assert.Equal("Stolen Base", Text("PlaySummary"));
            phone.Tap("AcceptPlayButton");

            // Batter 2's single leaves runner #1 on second and #2 on first. Batter 3's double then
            // forces #2 to third and pushes #1 past third into limbo.
            Hit("first", "BA_1B_Button");
            phone.Drag("batting", "second");
            phone.Tap("BA_2B_Button");

            Assert.Contains("runner #1 in limbo", Screen);
            Assert.Contains("runner #2 on third", Screen);
            Assert.Contains("runner #3 on second", Screen);
            // The play cannot be accepted while a runner is in limbo.
            Assert.DoesNotContain("AcceptPlayButton", Screen);

            // Placing the limbo runner at home brings the OK back, and accepting scores the first
            // run.
            phone.Drag("limbo", "home");
            phone.Tap("AcceptPlayButton");
            Assert.Equal("1", Text("AwayScoreUI"));
        }

        [Fact]
        public void RunnerOutOffersCaughtStealingAndPickedOff()
        {
            StartGame();
            Hit("first", "BA_1B_Button");
            // Cancel on the runner-out popup keeps the runner on first.
            phone.Drag("first", "out");
            Tap("RO_Cancel_Button");
            Assert.Contains("runner #1 on first", Screen);

            phone.Drag("first", "out");
            Tap("RO_CS_Button");
            Assert.Contains("#1 Away Batter 1 out, caught stealing", Text("ResultingPlay"));
            phone.Tap("AcceptPlayButton");

            // Batter 2 was already up after the accepted single, so the out empties first without
            // changing the batter.
            Assert.Equal("1", Text("OutsUI"));
            Assert.Contains("runner #2 batting", Screen);
            Assert.DoesNotContain("on first", Screen);
        }

        [Fact]
        public void ErrorChoiceOpensTheFielderPopupAndRecordsTheError()
        {
            StartGame();
            phone.Drag("batting", "first");
            // E opens the fielder popup, and picking 6 completes the play as E6.
            Tap("BA_E_Button");
            Assert.True(IsOpen("ErrorPopup"));

            Tap("ER_6");

            Assert.Contains("#1 Away Batter 1 advances to first, E6", Text("ResultingPlay"));
            Assert.Equal("E6", Text("PlaySummary"));
            phone.Tap("AcceptPlayButton");
            // Reaching on an error counts as an at-bat with no hit: 0/1.
            Assert.Contains("#1 Away Batter 1: 0/1", BoxScore());
        }

        [Fact]
        public void HomeRunScoresEveryRunnerAndTheBatter()
        {
            StartGame();
            Hit("first", "BA_1B_Button");
            // A drag through every base to home offers HR.
            phone.Drag("batting", "first", "second", "third", "home");
            Assert.Contains("BA_HR_Button: HR", Screen);
            Tap("BA_HR_Button");
            Assert.Equal("Home Run", Text("PlaySummary"));

            phone.Tap("AcceptPlayButton");

            // Runner #1 and batter 2 both score for 2 runs; batter 2's line shows a hit, his own
            // run and 2 RBI.
            Assert.Equal("2", Text("AwayScoreUI"));
            Assert.Contains("#2 Away Batter 2: 1/1, 1 R, 2 RBI", BoxScore());
        }

        [Fact]
        public void EasyModeAsksBeforeTheHomeRun()
        {
            StartGame();
            SetOptions(9, easyMode: true);
            phone.Drag("batting", "first", "second", "third", "home");
            // In Easy Mode the home-run drag asks first, and No sends the batter back to the
            // plate.
            Assert.True(IsOpen("HomerPopup"));
            phone.Tap("homerNoButton");
            Assert.Contains("runner #1 batting", Screen);

            phone.Drag("batting", "first", "second", "third", "home");
            phone.Tap("homerYesButton");
            phone.Tap("AcceptPlayButton");

            Assert.Equal("1", Text("AwayScoreUI"));
        }

        [Fact]
        public void ThirdOutBringsThreeOutsAndTheOtherTeamsHalf()
        {
            StartGame();
            // Two strikeouts and a pickoff make three outs, and accepting the pickoff ends the
            // half with the Three Outs popup.
            StrikeOut();
            StrikeOut();
            Hit("first", "BA_1B_Button");
            phone.Drag("first", "out");
            Tap("RO_PO_Button", "AcceptPlayButton");

            Assert.Equal("Three Outs", Text("newInningHeadingText"));
            Assert.Equal("Moving to the bottom of the 1st", Text("newInningMessageText"));
            // The third out was on a runner while batter 4 was up, so Batter Bats Again is ticked,
            // while the home side starts with its batter #1.
            Assert.Contains("sameBatterCheckBox: [x] Batter Bats Again?", Screen);
            Assert.Equal("Bot 1st", Text("InningUI"));
            Assert.Contains("runner #1 batting", Screen);
            phone.Tap("newInningOKButton");

            EndHalfInning();
            // Back in the top of the 2nd, the away side resumes with batter 4.
            Assert.Contains("runner #4 batting", Screen);
        }

        [Fact]
        public void OutsPastTheThirdGetNoOutNumber()
        {
            StartGame();
            StrikeOut();
            StrikeOut();
            Hit("first", "BA_1B_Button");
            phone.Drag("first", "out");
            // With two out, the runner out and the batter out in one play make a fourth out,
            // summed up as Double Play.
            Tap("RO_BP_Button");
            phone.Drag("batting", "out");
            Tap("BO_4", "BO_OK_Button");
            Assert.Equal("Double Play", Text("PlaySummary"));
            phone.Tap("AcceptPlayButton");
            Assert.Equal("Bot 1st", Text("InningUI"));
            // The half changes and the outs label starts again at 0.
            Assert.Equal("0", Text("OutsUI"));

            phone.Tap("newInningOKButton");
            phone.Bar("Scoresheet/Boxscore");
            // Opens the away team's score sheet from the box score.
            Tap("boxScoreScoreSheetButton", "boxScoreAwaySheetButton");
            // the out numbers close the sheet's texts: 1 and 2 on the strikeouts, 3 and no more
            Assert.Contains("| K | 1 | K | 2 | 3 (", phone.Show());
        }

        [Fact]
        public void EndInningEndsTheHalfAndInningsCountOnPastTheThird()
        {
            StartGame();
            // Cancel on the End Inning confirmation leaves the inning unchanged.
            Answer("cancel");
            phone.Bar("End Inning");
            Assert.Equal("Top 1st", Text("InningUI"));

            // Six half innings from Top 1st reach Top 4th, so the count runs on past the third
            // with its own suffix.
            for (int i = 0; i < 6; i++)
                EndHalfInning();
            Assert.Equal("Top 4th", Text("InningUI"));
            Answer("ok");
            phone.Bar("End Inning");
            Assert.Equal("Moving to the bottom of the 4th", Text("newInningMessageText"));
            phone.Tap("newInningOKButton");
            EndHalfInning();
            Assert.Equal("Top 5th", Text("InningUI"));
        }

        [Fact]
        public void HomeTeamTakingTheLeadInTheLastInningEndsTheGame()
        {
            StartGame();
            // A one-inning game: SetOptions taps down twelve times to 1 and adds none.
            SetOptions(1);
            // The top half ends 0-0, so the home team's home run in the bottom gives it the lead
            // and ends the game at once.
            EndHalfInning();

            phone.Drag("batting", "first", "second", "third", "home");
            Tap("BA_HR_Button", "AcceptPlayButton");

            Assert.Equal("Game Over", Text("newInningHeadingText"));
            Assert.Equal("Winner:\r\nHome", Text("newInningMessageText"));
        }

        [Fact]
        public void VisitorsAheadWhenTheLastInningEndsWin()
        {
            StartGame();
            SetOptions(1);
            phone.Drag("batting", "first", "second", "third", "home");
            Tap("BA_HR_Button", "AcceptPlayButton");
            EndHalfInning();
            Assert.Equal("Bot 1st", Text("InningUI"));

            // Leading 1-0 in the bottom of the last inning, ending the half finishes the game with
            // the visitors as winners.
            Answer("ok");
            phone.Bar("End Inning");

            Assert.Equal("Game Over", Text("newInningHeadingText"));
            Assert.Equal("Winner:\r\nAway", Text("newInningMessageText"));
        }
    }
}
