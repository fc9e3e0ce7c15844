/*
 * Drives an avatar's child sprites from a map of layer to animation. Awake collects every child
 * UISprite and sorts them by the integer in their names. SetAnimationLayer pairs each layer sprite
 * with the shadow sprite DELTA_SHADOW places later in that order, then starts or hides both
 * according to the map. Every child sprite name must parse as an integer, or the sort and the key
 * lookup throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
public class FrameAnimation : MonoBehaviour
{

    /// <summary>
    /// Offset in the sorted sprite list from a layer sprite to its shadow sprite.
    /// </summary>
    private const int DELTA_SHADOW = 7;

    private List<UISprite> animationLayers;

    void Awake()
    {
        UISprite[] data = GetComponentsInChildren<UISprite>();
        animationLayers = new List<UISprite>(data);
        animationLayers.Sort(new LayerCompare());
    }

    /// <param name="aniData">layer(int), animation layer</param>
    public void SetAnimationLayer(Dictionary<int, IAnimationLayer> aniData, int baseDepth = 0, bool isLoop = true)
    {
        int id = 0;
        UISprite sprite;
        UISprite shadow;
        // When any layer is shown, the last sprite becomes the body shadow beneath everything, and
        // the sprite at half the last index is hidden.
        if (aniData.Count > 0)
        {
            int last = animationLayers.Count - 1;
            shadow = animationLayers[last];
            shadow.gameObject.SetActive(true);
            shadow.depth = -1 + baseDepth;
            shadow.spriteName = "shadow_body";
            shadow = animationLayers[last / 2];
            shadow.gameObject.SetActive(false);
        }
        // Stops while the shadow index is still below the last sprite, which is kept for the body
        // shadow. Example: with 15 sprites, i runs from 0 to 6 and the shadows are 7 to 13.
        for (int i = 0; i + DELTA_SHADOW < animationLayers.Count - 1; i = i + 1)
        {
            sprite = animationLayers[i];
            shadow = animationLayers[i + DELTA_SHADOW];
            // The sprite's own name is the layer key looked up in aniData.
            id = int.Parse(sprite.name.Trim());
            //show layers
            if (aniData.ContainsKey(id))
            {
                IAnimationLayer data = aniData[id];
                sprite.gameObject.SetActive(true);
                // Adds baseDepth to the current depth, so each call raises it again.
                sprite.depth = sprite.depth + baseDepth;
                sprite.spriteName = data.animationName + "_01";
                UISpriteAnimation ani = sprite.GetComponent<UISpriteAnimation>();
                ani.loop = isLoop;
                ani.framesPerSecond = data.fpaps;
                ani.namePrefix = data.animationName;
                ani.RebuildSpriteList();
                ani.Play();
                shadow.gameObject.SetActive(true);
                shadow.depth = -1 + baseDepth;
                shadow.spriteName = "shadow_" + data.animationName;
            }
            else
            {
                sprite.gameObject.SetActive(false);
                shadow.gameObject.SetActive(false);
            }
        }
    }


    public string currentState { get; set; }
    public UISpriteAnimation spriteAnimation
    {
        get
        {
            if (animationLayers.Count > 0)
            {
                if (animationLayers[0] != null)
                {
                    return animationLayers[0].GetComponent<UISpriteAnimation>();
                }
                else
                {
                    return null;
                }
            }
            return null;
        }
    }
}


class LayerCompare : IComparer<UISprite>
{
    public int Compare(UISprite x, UISprite y)
    {
        int xi = int.Parse(x.name);
        int xy = int.Parse(y.name);
        return xi.CompareTo(xy);
    }
}
}
