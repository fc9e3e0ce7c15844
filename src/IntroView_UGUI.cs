using UnityEngine;
using calmefen;
using calmefen.Base;
using Alsanor.Hex4;

/// <summary>
/// Title screen. It stays under the loading view until the first sync shows home, then offers
/// the start button. Starting goes through the terms view while they are not accepted and through
/// the opening movie on the first visit; otherwise it raises StartGameArg at once.
/// </summary>
public class IntroView_UGUI : MonoBehaviour
{
    public GameObject buttonStart;

    private bool _isStarting = false;

    public void OnUIOpen(BaseEventArg arg)
    {
        _isStarting = false;
        buttonStart.SetActive(false);
        gameObject.AddEvent<UIEventArgs.ShowHomeArg>(OnShowHomeCallBack);
        gameObject.AddEvent<UIEventArgs.TermsViewCloseArg>(OnTermsViewCloseCallBack);
    }

    public void OnUIClose(BaseEventArg arg)
    {
        gameObject.RemoveAllEvent();
    }

    void OnShowHomeCallBack(object sender, BaseEventArg arg)
    {
        UIManager.CloseUI<LoadingView_UGUI>();
        buttonStart.SetActive(true);
    }

    public void OnClickStart()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            if (_isStarting)
            {
                return;
            }
            // Closing the terms without accepting leaves the button to be tapped again.
            if (ModelInstance.Instance.user.isShowTerms)
            {
                UIManager.OpenUI<GameTermsView_UGUI>();
                return;
            }
            StartGame();
        });
    }

    void OnTermsViewCloseCallBack(object sender, BaseEventArg arg)
    {
        if (!_isStarting)
        {
            StartGame();
        }
    }

    void StartGame()
    {
        _isStarting = true;
        buttonStart.SetActive(false);
        // The opening movie raises StartGameArg itself when it ends or is skipped.
        if (ModelInstance.Instance.user.isFirstVisit)
        {
            UIManager.OpenUI<ShowOpeningMovie_UGUI>(new UIEventArgs.OpeningMovieViewArg() { isFirstOpen = true });
        }
        else
        {
            gameObject.InvokeEvent(new UIEventArgs.StartGameArg());
        }
    }
}
