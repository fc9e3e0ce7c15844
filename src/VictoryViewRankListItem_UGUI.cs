/*
 * Fills one rank row: an avatar sprite loaded from the HeadIcons folder by name, the
 * Base64-decoded player name, and the score as text.
 */
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Hex4;
using calmefen;

public class VictoryViewRankListItem_UGUI : MonoBehaviour
{
    public Image imageIcon;
    public Text textName;
    public Text textScore;

    public void UpdateRankItem(LevelRankData data)
    {
        imageIcon.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/HeadIcons/" + data.avatar);
        textName.text = GlobalUtility.DecodeBase64(data.name);
        textScore.text = data.score.ToString();
    }
}
