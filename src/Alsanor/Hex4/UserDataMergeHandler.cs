/*
 * Resolves a conflict between local and server user data by keeping one whole JSON document, which
 * MergeDictionaries chooses from the is_merger flag and saveVer. HandleMerge then parses the
 * local, server and chosen documents into User objects only to log inconsistencies: a
 * maxWillClearLevelID lower than either input, or levelStars and levelScores counts that differ.
 * The chosen document is serialized again and returned with format version 4, whatever the checks
 * find.
 */
using System;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Alsanor.Services.Core.Data;

namespace Alsanor.Hex4
{
    public class UserDataMergeHandler : IMergeHandler
    {
        public ISbsData HandleMerge(ISbsData myData, ISbsData serverData)
        {
            JSONNode localDict = JSON.Deserialize(myData.Data);
            JSONNode serverDict = JSON.Deserialize(serverData.Data);
            // The merged result is fixed here, and nothing in the checks below changes it.
            JSONNode mergedDict = MergeDictionaries(localDict, serverDict);
            try
            {
                User localUser = new User();
                localUser.UpdateNetwork(localDict);
                User serverUser = new User();
                serverUser.UpdateNetwork(serverDict);
                User mergedUser = new User();
                mergedUser.UpdateNetwork(mergedDict);
                
                if ((mergedUser.maxWillClearLevelID < localUser.maxWillClearLevelID) || (mergedUser.maxWillClearLevelID < serverUser.maxWillClearLevelID))
                {
                    Log.Error("UserDataMergerHandler merged level score less Error " + MERGE_ACTION_NAME
                        + " local " + localUser.maxWillClearLevelID + "  server " + serverUser.maxWillClearLevelID 
                        + "  merged " + mergedUser.maxWillClearLevelID + " local ver " + localUser.saveVer + " server ver " + serverUser.saveVer);
                }

                try
                {
                    // Count on a null list throws, and the catch below turns that into a log of
                    // which list is null.
                    if (mergedUser.levelStars.Count != mergedUser.levelScores.Count)
                    {
                        Log.Error("UserDataMergerHandler merged level scores stars different " + MERGE_ACTION_NAME
                            + localUser.maxWillClearLevelID + " " + serverUser.maxWillClearLevelID + " " + mergedUser.maxWillClearLevelID
                            + "  stars " + localUser.levelStars.Count + "  " + serverUser.levelStars.Count + " " + mergedUser.levelStars.Count
                            + " local ver " + localUser.saveVer + " server ver " + serverUser.saveVer);
                    }
                }
                catch (Exception e)
                {
                    bool isLevelScoresNull = mergedUser.levelScores == null ? true : false;
                    bool isLevelStarsNull = mergedUser.levelStars == null ? true : false;
                    Log.Error("UserDataMergerHandler levelScores is " + MERGE_ACTION_NAME + isLevelScoresNull + " levelStars is " + isLevelStarsNull);
                }
                // MERGE_ACTION_NAME labels the log lines above and is cleared after each merge,
                // but an exception before this point leaves it set.
                MERGE_ACTION_NAME = string.Empty;
            }
            catch (Exception e)
            {
                Log.Error("UserDataMergerHandler UpdateNetwork Error");
            }

            // The 4 matches UserDataService.FORMAT_VERSION.
            return new SbsRichData(JSON.Serialize(mergedDict), 4);
        }

        /// <summary>
        /// Static label added to merge error logs and shared by all instances.
        /// </summary>
        public static string MERGE_ACTION_NAME = string.Empty;

        /// <summary>
        /// A missing is_merger counts as true and a missing saveVer as 0. Local wins when is_merger
        /// is true and its saveVer is at least the server's: local 5 against server 5 keeps local,
        /// local 4 against server 7 takes server, and is_merger false always takes server.
        /// </summary>
        public JSONNode MergeDictionaries(JSONNode localDict, JSONNode serverDict)
        {
            if (!localDict.GetBoolean("is_merger", true))
            {
                Log.Error("UserDataMergerHandler local data isMerged false");
            }
            if (localDict.GetBoolean("is_merger", true) && localDict.GetLong("saveVer", 0) >= serverDict.GetLong("saveVer", 0))
            {
                return localDict;
            }
            else
            {
                return serverDict;
            }
        }

        /// <summary>
        /// Takes the element-wise maximum of the two levelScores arrays and copies the longer
        /// array's tail as it is: local [3, 5] and server [4, 1, 2] give [4, 5, 2].
        /// </summary>
        private List<int> MergeLevelScores(JSONNode localDict, JSONNode serverDict)
        {
            JSONArray localScores = localDict.GetCollection("levelScores");
            JSONArray serverScores = serverDict.GetCollection("levelScores");
            List<int> mergedLevelScores = new List<int>();
            for (int i = 0; i < localScores.Count || i < serverScores.Count; ++i)
            {
                int score;
                if (i >= localScores.Count)
                {
                    score = serverScores[i].AsInt();
                }
                else if (i >= serverScores.Count)
                {
                    score = localScores[i].AsInt();
                }
                else
                {
                    score = Math.Max(serverScores[i].AsInt(), localScores[i].AsInt());
                }
                mergedLevelScores.Add(score);
            }
            return mergedLevelScores;
        }
        /// <summary>
        /// Applies the same rule to levelStars: local [1, 3] and server [2] give [2, 3].
        /// </summary>
        private List<int> MergeLevelStars(JSONNode localDict, JSONNode serverDict)
        {
            JSONArray localStars = localDict.GetCollection("levelStars");
            JSONArray serverStars = serverDict.GetCollection("levelStars");
            List<int> mergedLevelStars = new List<int>();
            for (int i = 0; i < localStars.Count || i < serverStars.Count; ++i)
            {
                int stars;
                if (i >= localStars.Count)
                {
                    stars = serverStars[i].AsInt();
                }
                else if (i >= serverStars.Count)
                {
                    stars = localStars[i].AsInt();
                }
                else
                {
                    stars = Math.Max(serverStars[i].AsInt(), localStars[i].AsInt());
                }
                mergedLevelStars.Add(stars);
            }
            return mergedLevelStars;
        }
    }
}
