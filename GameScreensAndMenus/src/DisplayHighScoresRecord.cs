/*
 * Holds two score rows for display: the overall top scorer's name, anonymity flag and score, and
 * the same three for the current player.
 */
namespace GameScreensAndMenus
{
    public class DisplayHighScoresRecord
    {
        public bool overallGamerIsAnon;
        public string overallGamerName;
        public int overallTopScore;
        public bool youAreAnon;
        public string yourGamertag;
        public int yourScore;

        /// <summary>
        /// Names start as empty strings rather than null, and both scores start at zero.
        /// </summary>
        public DisplayHighScoresRecord()
        {
            overallGamerIsAnon = false;
            overallGamerName = "";
            overallTopScore = 0;
            youAreAnon = false;
            yourGamertag = "";
            yourScore = 0;
        }
    }
}
