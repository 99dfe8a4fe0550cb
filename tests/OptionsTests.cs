/*
 * Drives the Options popup and the tutorial through the PageTest helpers, each test on a freshly
 * emptied store. It checks the innings limits and that they survive a restart, the buy and review
 * buttons under the test license flag, and the tutorial's page bounds. Every test begins with
 * StartGame, so the first-run tutorial is already closed before Options is opened from the menu
 * bar.
 */
using Microsoft.Phone.Marketplace;
using Xunit;

namespace ScoreHelper.Tests
{
    /// <summary>Options and the tutorial.</summary>
    public class OptionsTests : PageTest
    {
        [Fact]
        public void InningsStayBetweenOneAndTwelveAndAreSavedWithEasyMode()
        {
            StartGame();
            phone.Bar("Options");
            Assert.Equal("9", Text("gameLengthUI"));
            // From the default of 9, five taps would reach 14, so reading 12 shows the count is
            // capped at 12.
            for (int i = 0; i < 5; i++)
                phone.Tap("addInningsButton");
            Assert.Equal("12", Text("gameLengthUI"));
            // Thirteen taps down from 12 would pass zero, so reading 1 shows the lower cap.
            for (int i = 0; i < 13; i++)
                phone.Tap("subtractInningsButton");
            Assert.Equal("1", Text("gameLengthUI"));
            // One more add makes 2, which the restart below must bring back together with the
            // ticked Easy Mode.
            Tap("addInningsButton", "easyModeCheckBox", "optionsCloseButton");

            // Start does not empty the store, so these settings can only come from what closing
            // Options saved.
            Start();

            phone.Bar("Options");
            Assert.Equal("2", Text("gameLengthUI"));
            Assert.Contains("easyModeCheckBox: [x] Easy Mode", phone.Show());
        }

        [Fact]
        public void TrialOffersBuyAndTheBoughtAppOffersRate()
        {
            StartGame();
            phone.Bar("Options");
            Assert.Contains("buyAppButton: Buy Now", phone.Show());
            Assert.DoesNotContain("reviewAppButton", phone.Show());
            phone.Tap("buyAppButton");
            Assert.Contains("[marketplace] details of this app", output.ToString());
            phone.Tap("optionsCloseButton");

            // Dispose sets this flag back to false, so the bought license does not carry into
            // other tests.
            LicenseInformation.BoughtInTest = true;
            phone.Bar("Options");
            Assert.DoesNotContain("buyAppButton", phone.Show());
            phone.Tap("reviewAppButton");
            Assert.Contains("[marketplace] review this app", output.ToString());
        }

        [Fact]
        public void TutorialHasElevenPagesAndStopsAtBothEnds()
        {
            StartGame();
            phone.Bar("Options");
            phone.Tap("viewTutorialButton");
            Assert.False(IsOpen("OptionsPopup"));
            Assert.Equal("Welcome!", Text("tutorialHeading"));
            Assert.Contains("backTutorialButton: Back (disabled)", phone.Show());

            // Ten Next taps from the Welcome page reach the eleventh and last page, where Next is
            // disabled.
            for (int i = 0; i < 10; i++)
                phone.Tap("nextTutorialButton");
            Assert.Equal("Coming Soon", Text("tutorialHeading"));
            Assert.Contains("nextTutorialButton: Next (disabled)", phone.Show());
            phone.Tap("backTutorialButton");
            Assert.Equal("Easy Mode", Text("tutorialHeading"));

            phone.Tap("closeTutorialButton");
            Assert.False(IsOpen("TutorialPopup"));
            // Reopening the tutorial from the menu starts again at Welcome, not at the page last
            // shown.
            phone.Bar("Tutorial");
            Assert.Equal("Welcome!", Text("tutorialHeading"));
        }
    }
}
