/*
 * Builds one button per known language each time the picker opens, and handles the choice and
 * closing. The back key reaches WillUIPopup through the global back-key handler and acts like the
 * close button. Choosing a language and closing both run after the button delay and play the
 * small-view close animation rather than closing at once. SmallViewClose is the step that actually
 * removes the view.
 */
using UnityEngine;
using UnityEngine.UI;
using calmefen;
using calmefen.Base;
using Alsanor.Hex4;

/// <summary>
/// Language picker of the settings screen. Each row is a button named by one of the languages
/// that have texts; choosing one switches the texts to it, saves it and closes the picker.
/// </summary>
public class Language_UGUI : MonoBehaviour
{
    public ListView listView;

    public void OnUIOpen(BaseEventArg arg)
    {
        RefreshView();
    }

    public void OnUIClose(BaseEventArg arg)
    {
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        OnClickClose();
    }

    public void OnClickLanguage(string language)
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            Localization.language = language;
            // The event carries the language Localization reports after the switch, not the raw
            // button argument.
            gameObject.InvokeEvent(new GameDataEventArgs.SettingLanguageArg() { language = Localization.GetCurrentLanguage() });
            GlobalGameFunction.PlaySmallViewCloseAnimation(gameObject);
        });
    }

    public void OnClickClose()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f, true);
        Loom.QueueOnMainThreadForCloseButton(() =>
        {
            GlobalGameFunction.PlaySmallViewCloseAnimation(gameObject);
        });
    }

    public void SmallViewClose()
    {
        UIManager.CloseUI<Language_UGUI>();
    }

    void RefreshView()
    {
        listView.ClearItem(false);
        foreach (string language in Localization.knownLanguages)
        {
            GameObject item = listView.PopItemFromCacheOrCreateFromModel();
            item.GetComponentInChildren<Text>().text = language;
            Button button = item.GetComponent<Button>();
            // Rows can come back from the list's cache still holding listeners from an earlier
            // opening, so those are removed first. Without this, one tap would call
            // OnClickLanguage several times.
            button.onClick.RemoveAllListeners();
            // The lambda captures the foreach variable, which C# gives a fresh copy on each
            // iteration, so each button keeps its own language.
            button.onClick.AddListener(() => OnClickLanguage(language));
            listView.AddItem(item);
        }
    }
}
