/*
 * Fires a triple line from an activated bomb: the main line through the item plus one parallel
 * line on each side. All three lines get staggered hit animations and are shot together. The main
 * direction comes from the cell that activated the bomb unless a ShootingDirection component
 * overrides it. The item then records an Activated event describing the lines, gets a sound and is
 * marked for destruction. Stone bombs are instead returned to the BombShooting state without
 * Damage or Activated, and are counted toward objectives.
 */
using System.Collections.Generic;
using Entitas;
using Alsanor.Utils;
using Prineza;
namespace Alsanor.Hex4 {

    public class BombShootingSystem : ShootingSystem {

        [Inject]
        public IPassiveSkillDataPerRound_Game passiveSkillDataPerRound_Game{get;set;}

        [Inject]
        public IObjectives objectives {
            get;
            set;
        }

        protected override int[] GetTypeIds() {
            return new int[] { CId.BoardPosition, CId.BombShooting, CId.Activated };
        }

        protected override void Process(Entity item) {
			ModelInstance.Instance.audioService.Play (AudioId.TripleLine, 0.26f, true);
            // Removing BombShooting takes the entity out of this system's collection; the stone
            // bomb branch below adds it back.
            item.RemoveComponent(CId.BombShooting);
            int index = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
            int fromIndex = item.GetComponent<Activated>(CId.Activated).fromIndex;
            // Derived from the bomb's own index and the index recorded in Activated, using the
            // inherited GetDirection.
            int direction = GetDirection(index, fromIndex);

            if (item.HasComponent(CId.ShootingDirection)) {
                direction = item.GetComponent<ShootingDirection>(CId.ShootingDirection).direction;
            }

            // Keys are the board indices on the main line; the values are not read in this method.
            System.Collections.Generic.Dictionary<int, int> indices = new System.Collections.Generic.Dictionary<int, int>();
          
            CollectIndices(index, direction, indices, false);
            AddBlockDirectionEffect(index, direction);
            AddBlockDirectionEffect(index, BoardNeighbors.OPPOSITE_OF(direction));

            // Snapshot of the main line only. Both side lines are searched relative to it before
            // it is extended below.
            List<int> mainLineIndices = new List<int>(indices.Keys);
            Dictionary <int, int> leftLineIndices = CollectNeighborLineIndices(direction, -1, mainLineIndices);
            Dictionary <int, int> rightLineIndices= CollectNeighborLineIndices(direction, 1, mainLineIndices);

            List <int> leftKeys = new List<int>(leftLineIndices.Keys);
            List<int> rightKeys = new List<int>(rightLineIndices.Keys);

            // After appending both side lines, the list holds every hit cell, so one delay pass
            // and one Shoot call cover all three lines.
            mainLineIndices.AddRange(leftKeys);
            mainLineIndices.AddRange(rightKeys);

            animationHelper.AddItemEventDelay(index, mainLineIndices, settings.bulletAnimationDelay);
            Shoot(index, mainLineIndices, true);

            ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event itemEvent = new ItemEvents.Event {
                id = ItemEventId.Activated
            };

            itemEvent.options["directions"] = new int[] { direction };
            itemEvent.options["triple"] = true;
            // Offsets 0, -1 and 1 tag the main, left and right lines. Only the first cell of each
            // side line is passed, and only when that line exists.
            AddExcludeDirs(itemEvent, index, direction, 0);

            if (leftKeys.Count > 0) {
                AddExcludeDirs(itemEvent, leftKeys[0], direction, -1);
            }

            if (rightKeys.Count > 0) {
                AddExcludeDirs(itemEvent, rightKeys[0], direction, 1);
            }


            itemEvents.events.Add(itemEvent);

            // A PlaySound is added for any typed item, but only TriLineBomb sets a specific audio
            // id; other types keep PlaySound's default id.
            if (item.HasComponent(CId.ItemType)) {
                PlaySound play = item.AddComponent<PlaySound>(CId.PlaySound);
                ItemType itemType = item.GetComponent<ItemType>(CId.ItemType);

                if (itemType.id == ItemTypeId.TriLineBomb) {
                    play.audioId = AudioId.CreateTripleLine;
                }
            }

            item.EnsureComponent<Damage>(CId.Damage).destroy = true;


            // Stone bombs undo the destruction and activation set above and keep BombShooting, so
            // they stay on the board able to fire again; each firing adds one of their type to the
            // objectives.
            if(itemHelper.IsStoneBomb(item))
            {
                item.RemoveComponent(CId.Damage);
                item.RemoveComponent(CId.Activated);
                item.AddComponent(CId.BombShooting);

                ItemType i = item.GetComponent<ItemType>(CId.ItemType);
                objectives.AddType(i.id, 1);
            }            


            // The companion flag is updated once, and the marker is removed so later passes do not
            // update it again.
            if(item.HasComponent(CId.Companion_Skill_Add))
            {
                passiveSkillDataPerRound_Game.UpdateCompanionFlag();
                item.RemoveComponent(CId.Companion_Skill_Add);
            }
            
        }


        /// <summary>
        /// Finds a line parallel to the main one, shifted by offset (-1 for left, +1 for right). It
        /// scans the main-line cells in order and takes the first neighbor found in the direction
        /// rotated by offset. From that neighbor it blocks direction effects both ways and collects
        /// the line in the main direction. If no main-line cell has such a neighbor, the returned
        /// dictionary is empty.
        /// </summary>
        private Dictionary<int, int> CollectNeighborLineIndices(int direction, int offset, IList<int> indices) {
            var lineIndices = new Dictionary<int, int>();

            // -1 means nothing has been found yet; the loop ends as soon as GetNeighborIndex
            // returns a non-negative index.
            int neighborIndex = -1;

            for (int i = 0; neighborIndex < 0 && i < indices.Count; i++) {
                // Adding COUNT keeps the sum non-negative before % COUNT: direction 0 with offset -1
                // gives 5, and direction 5 with offset 1 gives 0.
                int checkDirection = (direction + offset + BoardNeighbors.COUNT) % BoardNeighbors.COUNT;
                neighborIndex = board.GetNeighborIndex(indices[i], checkDirection);
            }

            if (neighborIndex >= 0) {
                AddBlockDirectionEffect(neighborIndex, direction);
                AddBlockDirectionEffect(neighborIndex, BoardNeighbors.OPPOSITE_OF(direction));
                CollectIndices(neighborIndex, direction, lineIndices, true);
            }

            return lineIndices;


        }

    }
}
