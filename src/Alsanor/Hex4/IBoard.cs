/*
 * Grid of cells, width by height, each addressed by one int index. Each cell holds at most one
 * Entity per LayerId, as GetItemAt and GetItemLayerMap show. The board provides neighbor lookups
 * by direction and radius, grid and screen coordinate conversion, and placing, removing and
 * swapping items. It also searches by component id, item type, color, row and column, and picks
 * random hittable cells. Init takes the width and height.
 */
using System.Collections.Generic;
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4
{
    public interface IBoard
    {
        int width { get; }
        int height { get; }
        int count { get; }
        int scrollOffset { get; set; }

        IList<int> allIndices { get; }
        IList<int> allNormalGemIndices { get; }
        IList<int> allIndicesByScreenPositionBottomRightToTop { get; }
        IList<int> allIndicesByScreenPositionBottomLeftToTop { get; }

        /// <summary>
        /// Lists with one int-to-int dictionary per cell index; the two maps relate neighbors and
        /// directions in opposite key orders.
        /// </summary>
        IList<IDictionary<int, int>> neighborDirectionMap { get; set; }
        IList<IDictionary<int, int>> directionNeighborMap { get; set; }
        IList<IList<int>> neighborsIndices { get; set; }

        void Init(int w, int h);
        bool IsInvisible(int index);
        bool IsOnBoard(int index);
        int GetIndex(int x, int y);

        /// <summary>
        /// isCheck defaults to false.
        /// </summary>
        void SetItemAt(LayerId layerId, Entity item, int index, bool isCheck = false);
        Entity GetItemAt(LayerId layerId, int index);
        IList<Entity> GetItemsAt(int index);
        IDictionary<LayerId, Entity> GetItemLayerMap(int index);
        Entity RemoveItem(LayerId layerId, int index);

        Entity GetNeighbor(LayerId layerId, int index, int dir);
        int GetNeighborIndex(int index, int dir);
        IList<int> GetNeighborIndices(int index);
        /// <summary>
        /// Returns a list of index lists. This overload starts from one index; the next one starts
        /// from several indices.
        /// </summary>
        IList<IList<int>> GetNeighborIndicesInRadius(int startIndex, int radius);
        IList<IList<int>> GetNeighborIndicesInRadius(IList<int> startIndices, int radius);

        void SwapItems(LayerId layerId, int indexA, int indexB);

        bool AreNeighbors(int originIndex, int targetIndex);

        int GetGridX(int index);
        int GetGridY(int index);
        float GetScreenX(float x);
        /// <summary>
        /// Screen Y depends on both grid coordinates, so x must be passed along with y.
        /// </summary>
        float GetScreenY(float y, float x);
        float GetDistance(int indexFrom, int indexTo);
        int GetDirection(int origin, int target);

        Vector2 GetScreenPos(int index);

		List<int> FindItemIndicesWithComponent(LayerId layerId, int cid);
		int FindFirstItemIndexWithComponent(LayerId layerId, int cid);
		IEnumerable<Entity> FindItemsWithComponent(LayerId layerId, int cid);
		Entity FindFirstItemWithComponent(LayerId layerId, int cid);
		/// <summary>
		/// Takes a count, num, rather than a component id, and returns entities keyed by int.
		/// </summary>
		Dictionary<int, Entity> FindRandomItemWithComponent(LayerId layerId, int num);
		List<Entity> FindItemListWithComponent(LayerId layerId, List<int> cids);
		List<Entity> FindItemsAtSameRow(int index);
		List<Entity> FindItemsAtSameColumn(int index);
		int FindFirstCanPlaceSpecial();

		/// <summary>
		/// startItemCanBlock defaults to false, so unless it is set the starting cell's item is not
		/// considered as a blocker.
		/// </summary>
		int BlockIndexOnDirection(int start, int direction, bool startItemCanBlock = false);
		void CollectInDirection(int start, int direction, Dictionary<int, int> indices, bool startItemCanBlock = false);
		void AddBlockDirs(int startIndex,int dir, List<int> blockDirs);
		/// <summary>
		/// This method and the next write matches into the caller's result list instead of
		/// returning a new list.
		/// </summary>
		void FindIndicesByTypes(List<ItemTypeId> types, List<int> result);
		void FindIndicesByColors(List<ColorId> colors, List<int> result);
		bool IsEmpty(int index);

		List<int> FindFixedItemListWithComponent(LayerId layerId, int cid);
		void ClearFixedItemListWithComponent( LayerId layerId, int cid);
		void RemvoeFixedItemListWithComponent(LayerId layerId, int cid);

		Vector2 GetScreenPosOfDirection(Vector2 startScreenPos, int direction);
		List<int> GetRandHitableIndices();
		/// <summary>
		/// excludeIndex defaults to -1; maxHitCount bounds the request.
		/// </summary>
		List<int> GetRandHitableIndices(int maxHitCount, int excludeIndex = -1);
		int GetRandHitableIndex();
    }
}
