/*
 * Holds the Unity object references for one login reward slot; it has no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using calmefen;
using Spine;
using Spine.Unity;

public class LoginItem_UGUI : MonoBehaviour {
    public GameObject getBackground;
    public GameObject getIcon;
    public SkeletonGraphic getSpine;
    public GameObject arrow;
    public Text text;
    public Image rewardIcon;
    public Text rewardCount;
}
