/*
 * Tests the Edit Game popup, the stored team files and the New Game popup. Teams are kept in the
 * isolated store under names such as team_Cubs.bin, which Stored checks. Rename and Resize type
 * into a box and commit with key 13 (Enter). The tests cover the name and size limits, editing the
 * lineup by touching and swiping its list, saving, listing, loading and deleting teams, and how
 * the license flag changes New Game.
 */
using System.IO.IsolatedStorage;
using Microsoft.Phone.Marketplace;
using Xunit;

namespace ScoreHelper.Tests
{
    /// <summary>The team editor, stored teams and the new game.</summary>
    public class TeamEditorTests : PageTest
    {
        void Rename(string name)
        {
            phone.Type("editTeamNameBox", name);
            phone.Key("editTeamNameBox", 13);
        }

        void Resize(string size)
        {
            phone.Type("editTeamSizeBox", size);
            phone.Key("editTeamSizeBox", 13);
        }

        /// <summary>
        /// Looks for the file directly in the isolated user store, without going through the app.
        /// </summary>
        static bool Stored(string file)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                return store.FileExists(file);
        }

        [Fact]
        public void EditorChangesTheTeamAndCloseSavesIt()
        {
            StartGame();
            phone.Bar("Edit Game");
            Assert.Equal("Away", Text("editTeamNameBox"));
            // The checkbox switches the editor from the away team to the home team.
            phone.Tap("editHomeTeamCB");
            Assert.Equal("Home", Text("editTeamNameBox"));

            Rename("Cubs");
            phone.Tap("colorChoiceGold");
            Resize("20");
            // After the slow swipe the 20-batter lineup's batting-order column begins at 4; after
            // resizing to 12, a second swipe shows it beginning at 3.
            phone.Swipe("editShowLineup_Names", -66, slow: true);
            Assert.StartsWith("4. / ", phone.Show().Split("editShowLineup_BattingOrder: ")[1]);
            Resize("12");
            phone.Swipe("editShowLineup_Names", -100);
            Assert.StartsWith("3. / ", phone.Show().Split("editShowLineup_BattingOrder: ")[1]);
            // A touch near the top picks the first row shown, batter 3, who gets jersey 7 and the
            // name Babe.
            phone.Touch("editShowLineup_Names", 100, 10);
            phone.Type("editlineupnumber", "7");
            phone.Type("editlineupname", "Babe");
            phone.Key("editlineupname", 13);
            phone.Tap("closeEditPopupButton");

            // After the restart, the name, gold color, size 12 and Babe are all read back, and the
            // lineup shows from 1 again.
            Start();

            Assert.Equal("Cubs", Text("HomeTeamUI"));
            Assert.Contains("HomeBackground: fill #FFFFD700", phone.Show());
            phone.Bar("Edit Game");
            phone.Tap("editHomeTeamCB");
            Assert.Equal("12", Text("editTeamSizeBox"));
            Assert.StartsWith("1. / ", phone.Show().Split("editShowLineup_BattingOrder: ")[1]);
            Assert.Contains("editShowLineup_Names: Home Batter 1 / Home Batter 2 / Babe / Home Batter 4", phone.Show());
            Assert.Contains("Home Batter 12", phone.Show());
        }

        [Fact]
        public void TeamNameMustHaveOneToThirtyCharactersAndLosesSpecialOnesAndSpaces()
        {
            StartGame();
            phone.Bar("Edit Game");
            // An empty name is refused with a message and the old name kept; 31 characters is
            // refused the same way.
            Rename("");
            Assert.Contains("Invalid Team Name Length", output.ToString());
            Assert.Equal("Away", Text("editTeamNameBox"));
            Rename(new string('x', 31));
            Assert.Equal("Away", Text("editTeamNameBox"));

            // Dots and parentheses are dropped while the inner space stays, so Red.Sox (A) becomes
            // RedSox A; a trailing space is trimmed.
            Rename("Red.Sox (A)");
            Assert.Equal("RedSox A", Text("editTeamNameBox"));
            Rename("Cubs ");
            Assert.Equal("Cubs", Text("editTeamNameBox"));
            phone.Tap("editSaveTeamButton");

            // The stored file is named from the trimmed name.
            Assert.True(Stored("team_Cubs.bin"));
            Assert.False(Stored("team_Cubs .bin"));
        }

        [Fact]
        public void LineupSizeStaysBetweenSevenAndTwenty()
        {
            StartGame();
            phone.Bar("Edit Game");
            // Both 6 and 21 are refused with their messages, and the size stays at the default 11.
            Resize("6");
            Assert.Contains("Minimum lineup size is 7.", output.ToString());
            Resize("21");
            Assert.Contains("Maximum lineup size is 20.", output.ToString());
            Assert.Equal("11", Text("editTeamSizeBox"));

            Resize("20");
            Assert.Contains("Away Batter 20", phone.Show());
            // Shrinking to 7 drops every row past the seventh.
            Resize("7");
            Assert.DoesNotContain("Away Batter 8", phone.Show());
        }

        [Fact]
        public void EnterMovesToTheNextRowOnlyWhileItHoldsTheDefaultPlayer()
        {
            StartGame();
            phone.Bar("Edit Game");
            // Touching the first row opens its editor; typing 21 as its number and pressing Enter
            // moves on to row 2, which still holds its default player.
            phone.Touch("editShowLineup_Names", 100, 10);
            phone.Type("editlineupnumber", "21");
            phone.Key("editlineupnumber", 13);
            Assert.Equal("2", Text("editlineupnumber"));
            Assert.Equal("Away Batter 2", Text("editlineupname"));

            // Renaming row 2 to Babe and pressing Enter moves on to row 3, still a default player.
            phone.Type("editlineupname", "Babe");
            phone.Key("editlineupname", 13);
            Assert.Equal("3", Text("editlineupnumber"));

            // Now the next row, row 2, holds Babe instead of a default player, so Enter on row 1
            // closes the row editor.
            phone.Touch("editShowLineup_Names", 100, 10);
            phone.Key("editlineupnumber", 13);

            Assert.DoesNotContain("editlineupname", phone.Show());
            Assert.Contains("editShowLineup_Names: Away Batter 1 / Babe / Away Batter 3", phone.Show());
            Assert.Contains("editShowLineup_JerseyNumbers: 21 / 2 / 3", phone.Show());

            // A touch lower in the list lands on row 4, and the name typed there may contain a
            // space.
            phone.Touch("editShowLineup_Names", 50, 100);
            Assert.Equal("4", Text("editlineupnumber"));
            Assert.Equal("Away Batter 4", Text("editlineupname"));
            phone.Type("editlineupname", "Ann Lee");
            phone.Key("editlineupname", 13);
            Assert.Contains("editShowLineup_Names: Away Batter 1 / Babe / Away Batter 3 / Ann Lee / Away Batter 5", phone.Show());
        }

        [Fact]
        public void SavedTeamsAreListedLoadedAndDeleted()
        {
            StartGame();
            phone.Bar("Edit Game");
            Rename("Cubs");
            Resize("12");
            phone.Tap("colorChoiceGold");
            phone.Tap("editSaveTeamButton");
            // Saving a second time under the same name gives a warning, and Cancel keeps the
            // stored team.
            Assert.Contains("Team 'Cubs' has been saved.", output.ToString());
            Answer("cancel");
            phone.Tap("editSaveTeamButton");
            Assert.Contains("A team called 'Cubs' already exists", output.ToString());

            phone.Tap("editLoadTeamButton");
            // The list ends with the generic entry: index 1 loads the default Away with 11
            // batters, and index 0 loads Cubs with 12.
            Assert.Contains("loadTeamListBox: Cubs, [Load Generic Team]", phone.Show());
            phone.Select("loadTeamListBox", 1);
            phone.Tap("loadTeamOKButton");
            Assert.Equal("Away", Text("editTeamNameBox"));
            Assert.Equal("11", Text("editTeamSizeBox"));

            phone.Tap("editLoadTeamButton");
            phone.Select("loadTeamListBox", 0);
            phone.Tap("loadTeamOKButton");
            Assert.Equal("Cubs", Text("editTeamNameBox"));
            Assert.Equal("12", Text("editTeamSizeBox"));
            phone.Tap("closeEditPopupButton");
            // Closing applies the loaded gold color to the away side, and batter 1 still leads
            // off.
            Assert.Contains("AwayBackground: fill #FFFFD700", phone.Show());
            Hit("first", "BA_1B_Button");
            Assert.Contains("#1 Away Batter 1: 1/1", BoxScore());

            phone.Bar("New Game");
            // From New Game, tapping the away team reopens the list; delete with the generic entry
            // selected keeps it and shows it with a star.
            phone.Tap("awayTeamDisplay");
            phone.Select("loadTeamListBox", 1);
            phone.Tap("loadTeamDeleteButton");
            Assert.Contains("loadTeamListBox: Cubs, *[Load Generic Team]", phone.Show());
            phone.Select("loadTeamListBox", 0);
            // Deleting Cubs asks for confirmation, answered OK, and then removes both the list
            // entry and the file.
            Answer("ok");
            phone.Tap("loadTeamDeleteButton");
            Assert.Contains("Are you sure you want to delete team 'Cubs'?", output.ToString());
            Assert.Contains("loadTeamListBox: [Load Generic Team]", phone.Show());
            Assert.False(Stored("team_Cubs.bin"));
        }

        [Fact]
        public void TeamsCanBeLoadedOnlyBeforeTheFirstBatterIsDone()
        {
            StartGame();
            Hit("first", "BA_1B_Button");
            phone.Bar("Edit Game");
            // Once the first batter's play is accepted, the Load button is disabled.
            Assert.Contains("editLoadTeamButton: Load (disabled)", phone.Show());
        }

        [Fact]
        public void NewGameIsRefusedInTheTrial()
        {
            StartGame();
            phone.Bar("New Game");
            Assert.Contains("awayTeamDisplay: Away", phone.Show());
            phone.Tap("homeTeamDisplay");
            phone.Select("loadTeamListBox", 0);
            phone.Tap("loadTeamOKButton");
            Assert.Contains("homeTeamDisplay: Home (generic)", phone.Show());

            // In the trial, OK is refused with Free Trial Over, and the popup stays open until
            // Cancel.
            phone.Tap("newGameOKButton");
            Assert.Contains("Free Trial Over", output.ToString());
            Assert.True(IsOpen("NewGamePopup"));

            phone.Tap("newGameCancelButton");
            Assert.False(IsOpen("NewGamePopup"));
        }

        [Fact]
        public void BoughtAppStartsANewGameWithTheChosenAndKeptTeams()
        {
            StartGame();
            phone.Bar("Edit Game");
            phone.Tap("editHomeTeamCB");
            Rename("Cubs");
            // Cubs is saved for the home side; the home team is then renamed Sox without saving.
            phone.Tap("editSaveTeamButton");
            Rename("Sox");
            phone.Tap("closeEditPopupButton");
            Hit("first", "BA_1B_Button");
            // With the license flag set, New Game goes through, and the home side is replaced by
            // the stored Cubs.
            LicenseInformation.BoughtInTest = true;

            phone.Bar("New Game");
            phone.Tap("homeTeamDisplay");
            phone.Select("loadTeamListBox", 0);
            phone.Tap("loadTeamOKButton");
            Assert.Contains("homeTeamDisplay: Cubs", phone.Show());
            // With the away team's checkbox tapped, the away team is stored as team_Away.bin, and
            // the new game starts at Top 1st with batter 1 up.
            Tap("saveAwayTeamCheckBox", "newGameOKButton");

            Assert.False(IsOpen("NewGamePopup"));
            Assert.Equal("Cubs", Text("HomeTeamUI"));
            Assert.Equal("Away", Text("AwayTeamUI"));
            Assert.Equal("Top 1st", Text("InningUI"));
            Assert.Contains("runner #1 batting", phone.Show());
            Assert.True(Stored("team_Away.bin"));
        }
    }
}
