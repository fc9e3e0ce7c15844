namespace Alsanor.Hex4
{
    /// <summary>
    /// One row of a level ranking from the server; name arrives base64-encoded.
    /// </summary>
    public class LevelRankData
    {
        public int rank;
        public string user_id;
        public string name;
        public int avatar;
        public int score;
        public string faceBookID;
    }
}
