/*
 * Facebook user record: id, name, playing flag, highest level index, image id, local-player flag
 * and level scores. GetScore takes a level number, while the other score methods take a level
 * index. UpdateNetwork takes a JSON node and returns one.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public interface IFacebookUser
    {       
        string facebookId { get; }
        string name { get; }
        bool isPlayingGame { get; }
        int maxLevelIndex { get; }
        string imageId { get; }
        bool isLocalPlayer { get;}

        List<int> levelScores { get; }

        int GetScore(int levelNum);
        int GetScoreForLevel(int levelIndex);
        bool HasScoreForLevel(int levelIndex);
        int GetRequestTimer(string requestType);

        JSONNode UpdateNetwork(JSONNode data);
    }
}
