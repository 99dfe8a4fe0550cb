/*
 * Checks the first start of a new install and a restart that resumes the stored game.
 */
using Xunit;

namespace ScoreHelper.Tests
{
    public class StartTests : PageTest
    {
        [Fact]
        public void FirstStartOpensANewGameWithTheWelcomeAndTheTutorial()
        {
            // On an empty store the app opens a fresh game at Top 1st with batter 1 up. It also
            // writes the trial welcome to the captured console and opens the tutorial.
            Start();

            Assert.Equal("Top 1st", Text("InningUI"));
            Assert.Equal("0", Text("OutsUI"));
            Assert.Equal("0", Text("AwayScoreUI"));
            Assert.Equal("0", Text("HomeScoreUI"));
            Assert.Equal("1", Text("PlayerNumber"));
            Assert.Equal("Away Batter 1", Text("PlayerInfo"));
            Assert.Contains("Welcome!: ** Trial Version: **", output.ToString());
            Assert.True(IsOpen("TutorialPopup"));
            Assert.Equal("Welcome!", Text("tutorialHeading"));
        }

        [Fact]
        public void LaterStartResumesTheSavedGame()
        {
            StartGame();
            phone.Bar("Edit Game");
            phone.Type("editTeamNameBox", "Cubs");
            phone.Key("editTeamNameBox", 13);
            phone.Tap("closeEditPopupButton");
            // A home run, a strikeout, a single and a two-ball, one-strike count put state into
            // every part of the screen.
            phone.Drag("batting", "first", "second", "third", "home");
            Tap("BA_HR_Button", "AcceptPlayButton");
            StrikeOut();
            Hit("first", "BA_1B_Button");
            Balls(2);
            phone.Tap("StrikesButton");
            string screen = phone.Show();

            // Start again without clearing the store; the whole screen text must match the one
            // captured before.
            Start();

            Assert.Equal(screen, phone.Show());
            Assert.Contains("AwayTeamUI: Cubs", screen);
            Assert.Contains("AwayScoreUI: 1", screen);
            Assert.Contains("OutsUI: 1", screen);
            Assert.Contains("runner #3 on first", screen);
            Assert.Contains("runner #4 batting", screen);
            Assert.Contains("BallsButton: image Balls2.png", screen);
            Assert.Contains("StrikesButton: image Strikes1.png", screen);
        }
    }
}
