/*
 * Tests a Team's batting order: a helper fills a lineup of numbered players, and each test
 * advances, rewinds, trims or substitutes through it, then checks who bats next and the position
 * reported.
 */
using Xunit;

namespace ScoreHelper.Tests
{
    public class TeamTests
    {
        /// <summary>
        /// Slot i gets jersey 10+i and name P(i+1), so P1 sits in slot 0; ResetOrder runs only
        /// after every slot is filled.
        /// </summary>
        static Team Lineup(int size)
        {
            Team team = new Team();
            team.rosterSize = size;
            for (int i = 0; i < size; i++)
            {
                team.Roster[i] = new RosterPlayer();
                team.Roster[i].jerseyNumber = 10 + i;
                team.Roster[i].playerName = "P" + (i + 1);
            }
            team.ResetOrder();
            return team;
        }

        [Fact]
        public void OrderWrapsAfterTheLastSpot()
        {
            Team team = Lineup(7);
            for (int i = 0; i < 6; i++)
                team.GetNextBatter();

            // Six batters out of seven leave position 6, P7 on deck and P1 in the hole, so the
            // order wraps.
            Assert.Equal(6, team.BattingPosition());
            Assert.Equal("P7", team.OnDeckBatter().playerName);
            Assert.Equal("P1", team.InHoleBatter().playerName);
            Assert.Equal("P7", team.GetNextBatter().playerName);
            Assert.Equal("P1", team.GetNextBatter().playerName);
            // Position is the 1-based spot of the batter just returned, so wrapping to P1 reads 1.
            Assert.Equal(1, team.BattingPosition());
        }

        [Fact]
        public void RewindBringsTheSameBatterUpAgainAcrossTheWrap()
        {
            Team team = Lineup(7);
            team.GetNextBatter();
            team.RewindBatter();
            Assert.Equal("P1", team.GetNextBatter().playerName);

            team.GetNextBatter();
            team.RewindBatter();
            Assert.Equal("P2", team.GetNextBatter().playerName);
        }

        [Fact]
        public void TopOfOrderCutsTheLineupBeforeTheBatterUpAndLeadsOffNext()
        {
            Team team = Lineup(11);
            for (int i = 0; i < 9; i++)
                team.GetNextBatter();

            // After nine of eleven batters, the roster keeps only the eight spots before the
            // ninth.
            team.TopOfOrder();

            Assert.Equal(8, team.rosterSize);
            Assert.Equal("P1", team.GetNextBatter().playerName);
        }

        [Fact]
        public void UpdatingTheCurrentPlayerReplacesHimAndLeavesTheOldOneUntouched()
        {
            Team team = Lineup(7);
            team.GetNextBatter();
            RosterPlayer old = team.GetNextBatter();

            // Slot 1 holds the latest batter, P2; the old reference still reads P2, so the slot
            // gets a new player.
            team.UpdateCurrentPlayer(99, "Sub");

            Assert.Equal(99, team.Roster[1].jerseyNumber);
            Assert.Equal("Sub", team.Roster[1].playerName);
            Assert.Equal("P2", old.playerName);
            Assert.Equal("P1", team.Roster[0].playerName);
        }
    }
}
