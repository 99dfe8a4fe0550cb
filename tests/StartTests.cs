using PhoneStubs;
using Xunit;

namespace ScoreHelper.Tests
{
    public class StartTests : PageTest
    {
        [Fact]
        public void FirstStartOpensANewGameWithTheWelcomeAndTheTutorial()
        {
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
    }
}
