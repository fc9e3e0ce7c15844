/*
 * Loads puzzle mission configs from a JSON "content" array and indexes them three ways: an ordered
 * list, a lookup by picId, and lists grouped by missionType. Update clears all three indexes and
 * rebuilds them, so a second call replaces the earlier data rather than adding to it.
 * GetPuzzleMission falls back to a placeholder stored at key 0, and that placeholder exists only
 * once Update has run. Before that, an unknown picId makes the dictionary indexer throw
 * KeyNotFoundException.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class PuzzleMissionConfigList : IPuzzleMissionConfigList, IUpdateable
    {
        List<IPuzzleMissionConfig> _puzzleMissionConfigs = new List<IPuzzleMissionConfig>();

        Dictionary<int, IPuzzleMissionConfig> _puzzleMissionDic = new Dictionary<int, IPuzzleMissionConfig>();
        Dictionary<int, List<IPuzzleMissionConfig>> _puzzleMissionTypes = new Dictionary<int, List<IPuzzleMissionConfig>>();

        #region IPuzzleMissionConfigList implementation

        public IList<IPuzzleMissionConfig> puzzleMissionConfigs
        {
            get
            {
                return _puzzleMissionConfigs;
            }
        }
        
        public IPuzzleMissionConfig GetPuzzleMission(int picId)
        {
            if(_puzzleMissionDic.ContainsKey(picId))
            {
                return _puzzleMissionDic[picId];
            }
            // Fallback for an unknown picId: the empty-desc placeholder, or a real item whose
            // picId is 0, since that item overwrites the placeholder.
            return _puzzleMissionDic[0];
        }

        private void SortPuzzleMission(IPuzzleMissionConfig PuzzleMission)
        {
            int type = PuzzleMission.missionType;
            if(!_puzzleMissionTypes.ContainsKey(type))
            {
                _puzzleMissionTypes[type] = new List<IPuzzleMissionConfig>();
            }
            _puzzleMissionTypes[type].Add( PuzzleMission );
        }
        
        public IList<IPuzzleMissionConfig> GetPuzzleMissionListByType( int type )
        {
            if(!_puzzleMissionTypes.ContainsKey(type))
            {
                // An unknown type stores a new empty list, so the caller gets the same list
                // instance that later lookups return, until the next Update clears it.
                _puzzleMissionTypes[type] = new List<IPuzzleMissionConfig>();
            }
            return _puzzleMissionTypes[type];
        }

        #endregion

        #region IUpdateable implementation

        public void Update (JSONNode data)
        {
            _puzzleMissionConfigs.Clear();
            _puzzleMissionDic.Clear();
            _puzzleMissionTypes.Clear();

            // Placeholder that GetPuzzleMission returns on a miss; it is re-created on each Update
            // because the clear above removes it.
            _puzzleMissionDic[0] = new PuzzleMissionConfig(){
                desc = string.Empty
            };
            
            var content = data.GetCollection<JSONArray>("content", null);
            foreach(JSONNode item in content)
            {
                IPuzzleMissionConfig puzzleMission = new PuzzleMissionConfig();
                puzzleMission.Update( item );
                _puzzleMissionConfigs.Add(puzzleMission);

                SortPuzzleMission( puzzleMission );

                // With a duplicate picId, the later item wins here, but both items stay in the
                // ordered list and in their type lists.
                _puzzleMissionDic[puzzleMission.picId] = puzzleMission;
            }
        }

        #endregion
    }
}
