/*
 * Data record for one avatar animation layer: animation name, draw layer, item id and frame rate.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
public class AnimationLayer : IAnimationLayer
{
    public string animationName { get; set; }

    public int layer { get; set; }

    public int item_id { get; set; }

    //frame per second
    public int fpaps { get; set; }

}
}
