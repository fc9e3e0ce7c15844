/*
 * Fills one row of a level progress list with a head icon, name and star count, and marks the
 * current user's row with its own background.
 */
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Hex4;
using calmefen;

public class LevelProgressItem : MonoBehaviour {
    public Image imageBackgroundNotMe;
    public Image imageBackgroundMe;
    public Image imageUserHead;
    public Text textUserName;
    public Text textStarsCount;

    public void SetView(bool isSelf, LevelProgressInfo info) {
        // For the current user, the stored head, star total and name in info are overwritten from
        // the live user model before display. Other players' rows show info as passed in.
        if (isSelf) {
            info.headID = ModelInstance.Instance.user.head;
            info.starsCount = ModelInstance.Instance.user.allLevelStarsCount;
            info.name = ModelInstance.Instance.user.userName;
            imageBackgroundMe.gameObject.SetActive(true);
            imageBackgroundNotMe.gameObject.SetActive(false);
        } else {

            imageBackgroundMe.gameObject.SetActive(false);
            imageBackgroundNotMe.gameObject.SetActive(true);
        }

        imageUserHead.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/HeadIcons/" + info.headID);
        textUserName.text = info.name;
        textStarsCount.text = info.starsCount.ToString();
    }
}
