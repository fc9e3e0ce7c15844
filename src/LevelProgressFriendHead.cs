/*
 * Shows one friend's head icon on a level's progress marker, with a background that differs for
 * the first friend, and wires its button to a click callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Hex4;
using calmefen;

public class LevelProgressFriendHead : MonoBehaviour {
    public Image imageFirstBg;
    public Image imageNotFirstBg;
    public Image imageIcon;
    public Button buttonClick;

    public void SetView(bool isFirstFriend, LevelProgressInfo info) {
        IUser userService = ModelInstance.Instance.user;
        imageFirstBg.gameObject.SetActive(isFirstFriend);
        imageNotFirstBg.gameObject.SetActive(!isFirstFriend);
        imageIcon.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/HeadIcons/" + info.headID);
    }

    public void AddClickListener(UnityEngine.Events.UnityAction callback) {
        // Removing first means a reused head that is set up again keeps only one copy of the same
        // callback.
        buttonClick.onClick.RemoveListener(callback);
        buttonClick.onClick.AddListener(callback);
    }
}
