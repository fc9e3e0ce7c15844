namespace Pitaya.Services
{
    /// <summary>
    /// A platform account to bind to the player: ProviderID is "google_play" or "game_center".
    /// </summary>
    public class SocialData
    {
        public string ProviderID { get; set; }
        public string SocialID { get; set; }
        public string SocialName { get; set; }
    }
}
