/*
 * Loads one avatar animation's settings from a JSON node and answers which animation layer to draw
 * for each equipped item. Update builds five AnimationLayer records (body, shirt, mini, hat and
 * hand) and stores each in a dictionary keyed by item id, with the body under the fixed key
 * BODY_ITEM_ID. GetFrameAnimation picks records by item id and re-keys them by draw layer, and
 * GetFlashAnimation returns only the body record. Update must run before GetFrameAnimation, which
 * reads the body record's layer without checking for null.
 */
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
public class AvatarAnimation : IAvatarAnimation, IUpdateable
{
    public const string NORMAL = "normal";
    public const string ASERU = "aseru";
    public const string COMBO = "combo";
    public const string SKILL = "skill";

    #region implement IAvatarAnimation


    #region Avatar Animation Data

    public int id {
        get;
        set;
    }

    public string conditon {
        get;
        set;
    }

    public string name {
        get;
        set;
    }

    public int avatar {
        get;
        set;
    }

    public int type {
        get;
        set;
    }

    // this animation cost how many space
    public int space
    {
        get;
        set;
    }

    #endregion

    /// <summary>
    /// Keyed by item id, and a later entry with the same id overwrites an earlier one. Parts whose
    /// JSON id is missing are all read as 0 and collide, so only the last of them is kept.
    /// </summary>
    private Dictionary<int, IAnimationLayer> _animationLayers = new Dictionary<int, IAnimationLayer>();
    public static int TYPE_FRAME = 1;
    public static int TYPE_FLASH = 2;
    /// <summary>
    /// Fixed key under which Update stores the body record and both lookups find it.
    /// </summary>
    public static int BODY_ITEM_ID = -1;
    public Dictionary<int, IAnimationLayer> animationLayers
    {
        get {
            return _animationLayers;
        }
    }

    public int reward_id {
        get;
        set;
    }

    /// <summary>
    /// Builds a map from layer to record. Each item id that has a stored record fills its record's
    /// layer, and a later item on the same layer replaces an earlier one. The mini item (only when
    /// miniID &gt; 0) and then the body are applied last, so they win any layer clash. Example:
    /// items 12 and 15 both on layer 3 leave item 15's record on layer 3.
    /// </summary>
    public Dictionary<int, IAnimationLayer> GetFrameAnimation(List<int> itemIDs, int miniID)
    {
        Dictionary<int, IAnimationLayer> result = new Dictionary<int, IAnimationLayer>();
        IAnimationLayer framedata = null;

        for (int i = 0; i < itemIDs.Count; i++)
        {
            framedata = GetAnimationLayerByItemID(itemIDs[i]);

            if (framedata == null)
            {
                continue;
            }

            result[framedata.layer] = framedata;
        }

        if (miniID > 0)
        {
            framedata = GetAnimationLayerByItemID(miniID);
            if (framedata != null)
            {
                result[framedata.layer] = framedata;
            }
        }

        IAnimationLayer data = GetAnimationLayerByItemID(BODY_ITEM_ID);
        result[data.layer] = data;
        return result;

    }

    public IAnimationLayer GetFlashAnimation()
    {
        IAnimationLayer resultData = GetAnimationLayerByItemID(BODY_ITEM_ID);
        return resultData;
    }

    public IAnimationLayer GetAnimationLayerByItemID(int id)
    {
        if (animationLayers.ContainsKey(id))
        {
            return animationLayers[id];
        }
        return null;
    }

    #endregion

    #region implement IUpdateable

    /// <summary>
    /// Reads each part's animation name, frame rate, layer and id from fixed JSON keys, defaulting
    /// numbers to 0 and strings to null; the body uses BODY_ITEM_ID instead of an id from the JSON.
    /// Dictionary entries are replaced, never cleared, so records stored under other ids by an
    /// earlier call remain.
    /// </summary>
    public void Update(JSONNode data)
    {
        string tag = "";
        int itemID = 0;
        int item_layer = 0;
        int fraps = 0;
        AnimationLayer framedata = null;

        //body
        tag = data.GetString("body_ani", null);
        fraps = data.GetInt("body_fraps", 0);
        item_layer = data.GetInt("body_layer", 0);
        itemID = BODY_ITEM_ID;
        framedata = new AnimationLayer();
        framedata.animationName = tag;
        framedata.fpaps = fraps;
        framedata.layer = item_layer;
        framedata.item_id = itemID;
        animationLayers[framedata.item_id] = framedata;

        //shirt
        tag = data.GetString("tshirt_ani", null);
        item_layer = data.GetInt("tshirt_layer", 0);
        itemID = data.GetInt("tshirt_id", 0);
        fraps = data.GetInt("tshirt_fraps", 0);
        framedata = new AnimationLayer();
        framedata.animationName = tag;
        framedata.fpaps = fraps;
        framedata.layer = item_layer;
        framedata.item_id = itemID;
        animationLayers[framedata.item_id] = framedata;

        //mini
        tag = data.GetString("mini_ani", null);
        itemID = data.GetInt("mini_id", 0);
        item_layer = data.GetInt("mini_layer", 0);
        fraps = data.GetInt("mini_fraps", 0);
        framedata = new AnimationLayer();
        framedata.animationName = tag;
        framedata.fpaps = fraps;
        framedata.layer = item_layer;
        framedata.item_id = itemID;
        animationLayers[framedata.item_id] = framedata;

        //hat
        tag = data.GetString("hat_ani", null);
        itemID = data.GetInt("hat_id", 0);
        item_layer = data.GetInt("hat_layer", 0);
        fraps = data.GetInt("hat_fraps", 0);
        framedata = new AnimationLayer();
        framedata.animationName = tag;
        framedata.fpaps = fraps;
        framedata.layer = item_layer;
        framedata.item_id = itemID;
        animationLayers[framedata.item_id] = framedata;

        //hand
        tag = data.GetString("hand_ani", null);
        fraps = data.GetInt("hand_fraps", 0);
        itemID = data.GetInt("hand_id", 0);

        item_layer = data.GetInt("hand_layer", 0);

        framedata = new AnimationLayer();
        framedata.animationName = tag;
        framedata.fpaps = fraps;
        framedata.layer = item_layer;
        framedata.item_id = itemID;
        animationLayers[framedata.item_id] = framedata;

        id = data.GetInt("id", 0);
        name = data.GetString("name", null);
        avatar = data.GetInt("avatar", 0);
        conditon = data.GetString("condition", null);
        type = data.GetInt("type", 0);
        // Always set to one, whatever the JSON holds.
        space = 1;
    }

    #endregion
}
}
