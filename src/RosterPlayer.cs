namespace ScoreHelper
{
    // container for roster player information
    public class RosterPlayer
    {
        public int jerseyNumber;
        public string playerName;
    }
}
