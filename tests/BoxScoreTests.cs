/*
 * Drives the scoring page through short games and checks the box score text, the mail it sends,
 * the drawn score sheets and the picture saved from one. Each test starts a game, plays it through
 * taps, drags and bar items on phone, then reads the result from the box score, from the rendered
 * screen, or from console output captured in output. Sheet pulls the score-sheet canvas line out
 * of that screen so its texts can be matched in order.
 */
using System;
using System.IO;
using Xunit;

namespace ScoreHelper.Tests
{
    /// <summary>The box score and the score sheets.</summary>
    public class BoxScoreTests : PageTest
    {
        /// <summary>The texts and shapes drawn on the sheet now shown.</summary>
        string Sheet()
        {
            // Index [1] takes the text after the first canvas marker, so it throws if no sheet is
            // shown; the canvas line must end in a newline, or IndexOf gives -1 and Substring
            // throws.
            string canvas = phone.Show().Split("boxScoresheetCanvas: ")[1];
            return canvas.Substring(0, canvas.IndexOf('\n'));
        }

        /// <summary>
        /// One single, three strikeouts and then a walk for the home team: a walk counts as no
        /// at-bat, so the home batter reads 0/0 with 1 BB.
        /// </summary>
        [Fact]
        public void BoxScoreShowsBothTeamsAndCanBeMailed()
        {
            StartGame();
            Hit("first", "BA_1B_Button");
            StrikeOut();
            StrikeOut();
            StrikeOut();
            phone.Tap("newInningOKButton");
            Balls(4);
            phone.Tap("walkYesButton");

            string box = BoxScore();
            Assert.StartsWith("Away:\r\n#1 Away Batter 1: 1/1, 0 R, 0 RBI, 0 BB, 0 K\r\n", box);
            Assert.Contains("\r\nHome:\r\n#1 Home Batter 1: 0/0, 0 R, 0 RBI, 1 BB, 0 K\r\n", box);

            phone.Bar("Scoresheet/Boxscore");
            phone.Tap("boxScoreEmailButton");
            // The mail goes to the console as a subject of both team names and today's short date,
            // then the exact box score text checked above.
            Assert.Contains("[email] subject: Away at Home, " + DateTime.Now.ToShortDateString() + "\n" + box, output.ToString());
        }

        [Fact]
        public void EachTeamsSheetIsDrawnAndSavedUnderItsName()
        {
            StartGame();
            Hit("first", "BA_1B_Button");
            phone.Bar("Scoresheet/Boxscore");
            phone.Tap("boxScoreScoreSheetButton");
            Assert.StartsWith("Away: " + DateTime.Now.ToShortDateString() + " at Home | 1 | 2 | 3 | 4 | 5 | 6 | #1: Away Batter 1 |", Sheet());
            // Slashes in the short date become dots in the file name; deleting the file first
            // makes the later File.Exists prove the save wrote it.
            string picture = Path.Combine("SavedPictures", "Away_" + DateTime.Now.ToShortDateString().Replace('/', '.') + ".jpg");
            if (File.Exists(picture))
                File.Delete(picture);
            phone.Tap("boxScoreSaveSheetButton");
            Assert.True(File.Exists(picture));

            phone.Tap("boxScoreHomeSheetButton");
            // The home sheet heads with "vs Away" where the away sheet reads "at Home".
            Assert.StartsWith("Home: " + DateTime.Now.ToShortDateString() + " vs Away | 1 | 2 | 3 | 4 | 5 | 6 | #1: Home Batter 1 |", Sheet());
        }

        [Fact]
        public void EasyModeHasNoBoxScore()
        {
            StartGame();
            SetOptions(9, easyMode: true);

            phone.Bar("Scoresheet/Boxscore");

            Assert.Contains("Scoresheets and Boxscores are not available in Easy Mode.", output.ToString());
            Assert.False(IsOpen("BoxScorePopup"));
        }

        /// <summary>
        /// Batter 1 singles, batter 2 homers and drives in both himself and the runner (2 RBI, 1 R
        /// each), batter 3 walks (0/0, 1 BB), and batter 4's fielder's choice puts the runner from
        /// first out, counting as an at-bat without a hit (0/1).
        /// </summary>
        [Fact]
        public void BoxScoreTalliesHitsAtBatsRunsRunsBattedInWalksAndStrikeouts()
        {
            StartGame();
            Hit("first", "BA_1B_Button");
            phone.Drag("batting", "first", "second", "third", "home");
            Tap("BA_HR_Button", "AcceptPlayButton");
            Balls(4);
            phone.Tap("walkYesButton");
            phone.Drag("batting", "first");
            Tap("BA_FC_Button");
            phone.Drag("first", "out");
            phone.Tap("AcceptPlayButton");

            string box = BoxScore();
            Assert.Contains("#1 Away Batter 1: 1/1, 1 R, 0 RBI, 0 BB, 0 K", box);
            Assert.Contains("#2 Away Batter 2: 1/1, 1 R, 2 RBI, 0 BB, 0 K", box);
            Assert.Contains("#3 Away Batter 3: 0/0, 0 R, 0 RBI, 1 BB, 0 K", box);
            Assert.Contains("#4 Away Batter 4: 0/1, 0 R, 0 RBI, 0 BB, 0 K", box);
        }

        /// <summary>
        /// With seven batters and seven home runs the order wraps, so the eighth batter is spot 1
        /// again; naming him "Sub" gives spot 1 an indented second line and the sheet a second
        /// column for the first inning.
        /// </summary>
        [Fact]
        public void BattingAroundAddsAColumnAndASubstituteInTheSpotGetsHisOwnLine()
        {
            StartGame();
            phone.Bar("Edit Game");
            phone.Type("editTeamSizeBox", "7");
            phone.Key("editTeamSizeBox", 13);
            phone.Tap("closeEditPopupButton");
            for (int i = 0; i < 7; i++)
            {
                phone.Drag("batting", "first", "second", "third", "home");
                Tap("BA_HR_Button", "AcceptPlayButton");
            }
            phone.Type("PlayerInfo", "Sub");
            phone.Key("PlayerInfo", 13);
            Hit("first", "BA_1B_Button");

            Assert.Contains("#1 Away Batter 1: 1/1, 1 R, 1 RBI, 0 BB, 0 K\r\n  #1 Sub (1st): 1/1, 0 R, 0 RBI, 0 BB, 0 K", BoxScore());
            phone.Bar("Scoresheet/Boxscore");
            phone.Tap("boxScoreScoreSheetButton");
            Assert.Contains(" at Home | 1 | 1 | 2 | 3 | 4 | 5 | 6 | #1: Away Batter 1 /   #1: Sub (1st) | #2: Away Batter 2 |", Sheet());
        }

        [Fact]
        public void EachKindOfResultIsMarkedOnItsSquare()
        {
            StartGame();
            Hit("first", "BA_1B_Button");
            phone.Drag("batting", "out");
            // Tapping BO_1 then BO_3 yields the mark "1-3" in that order, with SAC beside it.
            Tap("BO_1", "BO_3", "BO_SAC_CheckBox", "BO_OK_Button");
            phone.Drag("first", "second");
            phone.Tap("AcceptPlayButton");
            phone.Drag("batting", "first");
            phone.Tap("BA_FC_Button");
            phone.Drag("second", "out");
            phone.Tap("AcceptPlayButton");
            Hit("first", "BA_HBP_Button");
            phone.Drag("batting", "first");
            Tap("BA_E_Button", "ER_5", "AcceptPlayButton");
            StrikeOut();
            phone.Tap("newInningOKButton");

            phone.Bar("Scoresheet/Boxscore");
            Tap("boxScoreScoreSheetButton", "boxScoreAwaySheetButton");
            string sheet = Sheet();
            foreach (string mark in new[] { "| SAC | 1-3 |", "| FC |", "| HBP |", "| E5 |", "| K |" })
                Assert.Contains(mark, sheet);
        }
    }
}
