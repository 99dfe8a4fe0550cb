using System.Windows.Media;

namespace ScoreHelper
{
    // container for a team: its name, colour, lineup and place in the batting order
    public class Team
    {
        public string teamName;
        public Brush teamColor;
        public bool isHomeTeam;
        public int rosterSize;
        public RosterPlayer[] Roster = new RosterPlayer[20];    // the largest lineup the editor allows
        public int currentBatter;   // 1-based lineup spot of the batter up (or last up); 0 before the first

        public void ResetOrder()
        {
            currentBatter = 0;
        }

        // moves to the next spot, back to 1 after the last one
        public RosterPlayer GetNextBatter()
        {
            currentBatter = currentBatter % rosterSize + 1;
            return Roster[currentBatter - 1];
        }

        public int BattingPosition()
        {
            return currentBatter;
        }

        public int OnDeckBatterPosition()
        {
            return currentBatter % rosterSize + 1;
        }

        public int InHoleBatterPosition()
        {
            return OnDeckBatterPosition() % rosterSize + 1;
        }

        public RosterPlayer OnDeckBatter()
        {
            return Roster[OnDeckBatterPosition() - 1];
        }

        public RosterPlayer InHoleBatter()
        {
            return Roster[InHoleBatterPosition() - 1];
        }

        // steps back one spot, so the next GetNextBatter brings the same batter up again
        public void RewindBatter()
        {
            currentBatter = (currentBatter + rosterSize - 2) % rosterSize + 1;
        }

        // a new player at the current spot; squares already on the score sheet keep the old one
        public void UpdateCurrentPlayer(int number, string name)
        {
            RosterPlayer player = new RosterPlayer();
            player.jerseyNumber = number;
            player.playerName = name;
            Roster[currentBatter - 1] = player;
        }

        // the order has come round again: the lineup ends with the last batter, and spot 1 is next
        public void TopOfOrder()
        {
            rosterSize = currentBatter - 1;
            ResetOrder();
        }
    }
}
