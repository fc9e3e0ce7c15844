namespace Alsanor.Hex4  
{
	public class FacebookUser {

        public FacebookUser()
		{    
        }

		public FacebookUser(string facebookId)
		{
			this.facebookId = facebookId;
		}

		public string facebookId {
			get;
			set;
		}

        public string name {
            get;
            set; 
		}//**** End public string name

        public bool isPlayingGame {
            get;
            set; 
        }//**** End public bool isPlayingGame

        public bool isLocalPlayer {
			get;
			set; 
		}//**** End public bool isLocalPlayer

        /// <summary>
        /// Key for the cached profile image. Example: facebookId "123" gives "fb123". It is derived
        /// on every read, so it follows any change to facebookId.
        /// </summary>
        public string imageId {
            get { return "fb" + facebookId; } 
        }

		public int maxLevelIndex { get; set; }
	}//**** End public class FacebookUser
}
