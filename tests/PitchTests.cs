/*
 * Exercises the ball and strike counters and the back key. It covers the fourth ball's walk
 * question, runners forced on by a walk, and the RBI credited on a walk. It also covers the third
 * strike's swing-or-look question in both modes, and back closing an open popup or, with none
 * open, the app. Results are read from the screen text, the OutsUI label and each batter's box
 * score line.
 */
using Xunit;

namespace ScoreHelper.Tests
{
    /// <summary>Balls, strikes and the back key.</summary>
    public class PitchTests : PageTest
    {
        [Fact]
        public void FourthBallAsksWalkAndYesPutsTheBatterOnFirst()
        {
            StartGame();
            Balls(4);
            Assert.True(IsOpen("BallPopup"));

            // Answering No leaves the count at three balls, so the next ball asks again.
            phone.Tap("walkNoButton");
            Assert.Contains("BallsButton: image Balls3.png", phone.Show());
            Assert.Contains("runner #1 batting", phone.Show());

            // One more ball reopens the question; Yes moves the batter to first, resets the count
            // image to zero and brings up batter 2.
            Balls(1);
            phone.Tap("walkYesButton");

            string screen = phone.Show();
            Assert.Contains("runner #1 on first", screen);
            Assert.Contains("runner #2 batting", screen);
            Assert.Contains("BallsButton: image Balls0.png", screen);
            // The walk counts as 1 BB and no at-bat, so the hits/at-bats part stays 0/0.
            Assert.Contains("#1 Away Batter 1: 0/0, 0 R, 0 RBI, 1 BB, 0 K", BoxScore());
        }

        [Fact]
        public void WalkForcesRunnersOnAndAThirdRunnerWaitsInLimbo()
        {
            StartGame();
            Hit("second", "BA_2B_Button");
            Hit("first", "BA_1B_Button");
            Balls(4);
            phone.Tap("walkYesButton");
            string screen = phone.Show();
            Assert.Contains("runner #1 on third", screen);
            Assert.Contains("runner #2 on second", screen);
            Assert.Contains("runner #3 on first", screen);

            // With the bases full, the second walk moves runner #2 to third and puts the batter on
            // first, while runner #1 is pushed off third into limbo instead of scoring.
            Balls(4);
            phone.Tap("walkYesButton");

            screen = phone.Show();
            Assert.Contains("runner #1 in limbo", screen);
            Assert.Contains("runner #2 on third", screen);
            Assert.Contains("runner #4 on first", screen);
        }

        [Fact]
        public void WalkCreditsAtMostOneRunBattedIn()
        {
            StartGame();
            Hit("third", "BA_3B_Button");
            Hit("second", "BA_2B_Button");
            // Both runners score on wild pitches during batter 3's turn, so two runs cross before
            // the walk that ends it, yet the walk is credited with one RBI.
            phone.Drag("third", "home");
            phone.Tap("RA_WP_Button");
            phone.Drag("second", "home");
            phone.Tap("RA_WP_Button");
            Balls(4);
            phone.Tap("walkYesButton");

            Assert.Contains("#3 Away Batter 3: 0/0, 0 R, 1 RBI, 1 BB, 0 K", BoxScore());
        }

        [Fact]
        public void ThirdStrikeAsksSwingOrLookAndRecordsTheStrikeout()
        {
            StartGame();
            // Three strikes then No takes the third strike back, leaving two strikes and no out.
            StrikeOut("adv_strikeoutNoButton");
            Assert.Contains("StrikesButton: image Strikes2.png", phone.Show());
            Assert.Equal("0", Text("OutsUI"));

            // From two strikes a single tap is the third strike and reopens the question at once.
            phone.Tap("StrikesButton");
            Assert.True(IsOpen("AdvancedModeStrikePopup"));
            phone.Tap("adv_strikeoutYesSwingButton");
            // Batter 2 is struck out looking; the swinging and looking strikeouts each count 1 K
            // and an at-bat (0/1).
            StrikeOut("adv_strikeoutYesLookButton");

            Assert.Equal("2", Text("OutsUI"));
            Assert.Contains("runner #3 batting", phone.Show());
            string box = BoxScore();
            Assert.Contains("#1 Away Batter 1: 0/1, 0 R, 0 RBI, 0 BB, 1 K", box);
            Assert.Contains("#2 Away Batter 2: 0/1, 0 R, 0 RBI, 0 BB, 1 K", box);
        }

        [Fact]
        public void EasyModeAsksYesOrNoForTheStrikeout()
        {
            StartGame();
            // Easy Mode replaces the swing-or-look choice with the plain strikeoutYesButton.
            SetOptions(9, easyMode: true);

            StrikeOut("strikeoutYesButton");

            Assert.Equal("1", Text("OutsUI"));
            Assert.Contains("runner #2 batting", phone.Show());
        }

        [Fact]
        public void BackAnswersTheOpenPopupAndLeavesTheAppWhenNoneIsOpen()
        {
            StartGame();
            Balls(4);
            // Back on the walk question acts like No: the popup closes and three balls are kept.
            phone.Back();
            Assert.False(IsOpen("BallPopup"));
            Assert.Contains("BallsButton: image Balls3.png", phone.Show());

            Tap("StrikesButton", "StrikesButton", "StrikesButton");
            phone.Back();
            Assert.False(IsOpen("AdvancedModeStrikePopup"));
            Assert.Contains("StrikesButton: image Strikes2.png", phone.Show());

            // Back on the batter's drag popup cancels it, leaving the batter at the plate and the
            // app open.
            phone.Drag("batting", "first");
            phone.Back();
            Assert.Contains("runner #1 batting", phone.Show());
            Assert.False(phone.Closed);

            // With nothing left open, back closes the app.
            phone.Back();
            Assert.True(phone.Closed);
        }
    }
}
