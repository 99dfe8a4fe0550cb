/*
 * Checks undo and redo through the page's saved states, the batter number and name boxes, and the
 * Top of Order command. Each test starts a fresh game, plays it through the phone's controls, and
 * reads the shown screen, the box score or the captured console output; StrikeOutOrChangeSides
 * keeps the same team batting across third outs.
 */
using System;
using Xunit;

namespace ScoreHelper.Tests
{
    /// <summary>Undo and redo, the batter's boxes and top of the order.</summary>
    public class EditTests : PageTest
    {
        /// <summary>
        /// After two singles there is nothing to redo, and invoking the disabled Redo is expected
        /// to throw; one Undo goes back to the state after the first single.
        /// </summary>
        [Fact]
        public void UndoAndRedoStepThroughTheSaves()
        {
            StartGame();
            Hit("first", "BA_1B_Button");
            Hit("first", "BA_1B_Button");
            Assert.Contains("Redo (disabled)", phone.Show());
            Assert.Throws<InvalidOperationException>(() => phone.Bar("Redo"));

            phone.Bar("Undo");
            Assert.Contains("runner #2 batting", phone.Show());
            Assert.Contains("runner #1 on first", phone.Show());

            phone.Bar("Redo");
            Assert.Contains("runner #3 batting", phone.Show());
            Assert.Contains("Redo (disabled)", phone.Show());
        }

        /// <summary>
        /// Undo after an unsaved play restores the last save rather than the one before it, and
        /// leaves Redo enabled.
        /// </summary>
        [Fact]
        public void UndoAfterAnUnsavedMoveReloadsTheSaveOnScreen()
        {
            StartGame();
            Hit("first", "BA_1B_Button");
            Hit("first", "BA_1B_Button");
            phone.Bar("Undo");
            phone.Drag("batting", "first");
            phone.Tap("BA_1B_Button");

            phone.Bar("Undo");

            string screen = phone.Show();
            Assert.Contains("runner #2 batting", screen);
            Assert.Contains("runner #1 on first", screen);
            Assert.DoesNotContain("Redo (disabled)", screen);
        }

        [Fact]
        public void ScoreSheetsOutlastAPitchAndARestart()
        {
            StartGame();
            Hit("first", "BA_1B_Button");
            Balls(1);

            // Restarting after a pitch must keep the recorded single in the box score.
            Start();

            Assert.Contains("#1 Away Batter 1: 1/1", BoxScore());
        }

        [Fact]
        public void BatterBoxesChangeTheBatterAndIgnoreABadNumber()
        {
            StartGame();
            phone.Type("PlayerNumber", "42");
            phone.Key("PlayerNumber", 13);
            phone.Type("PlayerInfo", "Casey");
            phone.Key("PlayerInfo", 13);
            // A non-numeric number is ignored, so the batter stays #42, and both boxes keep their
            // values across the restart.
            phone.Type("PlayerNumber", "x");
            phone.Key("PlayerNumber", 13);
            Assert.Contains("runner #42 batting", phone.Show());

            Start();

            Assert.Equal("42", Text("PlayerNumber"));
            Assert.Equal("Casey", Text("PlayerInfo"));
            Hit("first", "BA_1B_Button");
            Assert.Contains("#42 Casey: 1/1", BoxScore());
        }

        [Fact]
        public void TopOfOrderCutsTheLineupToTheBattersSoFar()
        {
            StartGame();
            // With no batter up yet the roster cannot be cut below seven, so the batter stays #1.
            Answer("ok");
            phone.Bar("Top of Order");
            Assert.Contains("Roster must have at least 7 players", output.ToString());
            Assert.Contains("runner #1 batting", phone.Show());

            // Eight strikeouts with each home half ended at once bring eight batters of the team
            // at bat to the plate, so Top of Order cuts the team size to 8.
            for (int i = 0; i < 8; i++)
                StrikeOutOrChangeSides();
            Answer("ok");
            phone.Bar("Top of Order");

            Assert.Contains("Roster will be truncated to 8 spots", output.ToString());
            Assert.Contains("runner #1 batting", phone.Show());
            phone.Bar("Edit Game");
            Assert.Equal("8", Text("editTeamSizeBox"));
        }

        /// <summary>A strikeout; on the third out, the home half is ended at once.</summary>
        void StrikeOutOrChangeSides()
        {
            StrikeOut();
            // The popup appears only on the third out; ending the home half right after keeps the
            // next strikeout on the same team.
            if (IsOpen("NewInningPopup"))
            {
                phone.Tap("newInningOKButton");
                EndHalfInning();
            }
        }
    }
}
