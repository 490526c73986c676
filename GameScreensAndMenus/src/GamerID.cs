namespace GameScreensAndMenus
{
   /* When any user signs in or out we keep track of that, to see if it is the same user
    that we had active, and we keep track of if it is ANY, a user is logged in or not.
    Note: It does NOT mean that the user signed in needs to have played an active role in the game,
    that is keep track by the JoypadState
    */
    class GamerID
    {
        /// <summary>
        /// Starts anonymous with an empty tag; anonymous never matches any gamertag.
        /// </summary>
        bool isAnonymousAndNotSignedIn;
        string gamertagName;

        public bool IsAnonymousAndNotSignedIn
        {
            get { return isAnonymousAndNotSignedIn; }
        }
        public GamerID()
        {
            isAnonymousAndNotSignedIn = true;
            gamertagName = "";
            this.SetToNoGamertagSet();
        }

        public void SetGamertag(string name, bool is_AnonymousAndNotSignedIn)
        {

            gamertagName = name;
            isAnonymousAndNotSignedIn = is_AnonymousAndNotSignedIn;
        }
        public void SetToNoGamertagSet()
        {
            isAnonymousAndNotSignedIn = true;
            gamertagName = "";
        }

        public bool DoesItMatchThisGametag(string gamertag_name)
        {
            // An anonymous entry never matches, even one holding the anonymous placeholder name.
            if (this.IsAnonymousAndNotSignedIn) return false;
            return (gamertagName == gamertag_name);
        }
        public string GetGamertag()
        {
            return gamertagName;
        }

    }
}
