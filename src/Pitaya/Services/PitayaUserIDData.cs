namespace Pitaya.Services
{
    /// <summary>
    /// The player's ids: the game server account and the platform accounts bound to it. Kept on
    /// the device through PitayaService.SaveUserIDPersistentData.
    /// </summary>
    public class PitayaUserIDData
    {
        public string user_id;
        public string game_center_id;
        public string google_play_id;
    }
}
