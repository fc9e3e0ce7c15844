/*
 * Chains start-up popups in a fixed order: a server notice first, then a login bonus view, then
 * pitayaService.CheckContinousLoginBonus. Each close callback starts the next step. The
 * first-login event clears isFirstLoginBonus and delays its chain by two seconds with input
 * locked. The regular event needs the login bonus unlock level to be reached.
 */
using calmefen;
using calmefen.Base;

namespace Alsanor.Hex4
{
    /// <summary>
    ///     UIAutoPopupMediator_UGUI : UGUIMediator
    /// </summary>
    public class UIAutoPopupMediator_UGUI : IMediator_UGUI
    {
        [Inject]
        public IUser user
        {
            get;
            set;
        }

        [Inject]
        public IActivityConfig activityConfig
        {
            get;
            set;
        }

        [Inject]
        public ISettings settings
        {
            get;
            set;
        }

        [Inject]
        public Pitaya.Services.IPitayaService pitayaService
        {
            get;
            set;
        }

        /// <summary>
        ///     On view register
        /// </summary>
        public void OnRegister()
        {
            this.AddEvent<UIViewArgs.UIAutoPopupArg>(UIAutoPopupArgCallBack);
            this.AddEvent<UIViewArgs.FirstUIAutoPopupArg>(FirstUIAutoPopupArgCallBack);
        }

        /// <summary>
        ///     On view remove
        /// </summary>
        public void OnRemove()
        {
            this.RemoveAllEvent();
        }

        void FirstUIAutoPopupArgCallBack(object sender, BaseEventArg arg)
        {
            FirstNoticeAndLoginBonusPopup();
        }

        void UIAutoPopupArgCallBack(object sender, BaseEventArg arg)
        {
            NoticeAndLoginBonusPopup();
        }

        void FirstNoticeAndLoginBonusPopup()
        {
            // Runs only while the first-login flag is set, the unlock level is reached and no
            // tutorial is active.
            if (user.isFirstLoginBonus && user.GetMaxClearedMainLevel() >= settings.loginBonusUnlockLevel && !UITutorialView_UGUI.isTutorial)
            {
                // LockUI and the queued callback use the same two-second delay, so input stays
                // locked until the chain begins.
                float delayTime = 2;
                BlockInput.Instance.LockUI(delayTime);
                Loom.QueueOnMainThread(() =>
                {
                    // Cleared inside the delayed callback, so later first-popup events skip this
                    // path once it has fired.
                    user.isFirstLoginBonus = false;
                    if (pitayaService.matchNoticePopUp != null && pitayaService.matchNoticePopUp.Count > 0)
                    {
                        NoticePopup();
                    }
                    else if (activityConfig.currentOpenedLoginBonusType.Count > 0)
                    {
                        // The user is saved before the login bonus view opens on this path; the
                        // regular path does not save here.
                        ModelInstance.Instance.saveUser.Dispatch(false);
                        LoginBonusPopup();
                    }
                    else if (user.GetMaxClearedMainLevel() >= settings.loginBonusUnlockLevel)
                    {
                        ContinousLoginBonusPopup();
                    }
                }, delayTime);
            }
        }

        void NoticeAndLoginBonusPopup()
        {
            if (user.GetMaxClearedMainLevel() < settings.loginBonusUnlockLevel)
            {
                return;
            }
            if (pitayaService.matchNoticePopUp != null && pitayaService.matchNoticePopUp.Count > 0)
            {
                float delayTime = 1;
                BlockInput.Instance.LockUI(delayTime);
                Loom.QueueOnMainThread(() =>
                {
                    NoticePopup();
                }, delayTime);
            }
            else if (user.isNewLoginBonus && activityConfig.currentOpenedLoginBonusType.Count > 0)
            {
                LoginBonusPopup();
            }
            else
            {
                ContinousLoginBonusPopup();
            }
        }

        void NoticePopup()
        {
            UIManager.OpenUI<NoticeDetailView_UGUI>(new UIViewArgs.OpenNoticePopUpViewArg
            {
                currentNoticeID = pitayaService.matchNoticePopUp[0],
                autoPopUp = true,
                onCloseAction = () =>
                {
                    // After a notice closes, the login bonus view also requires that this is not
                    // the first game entry and that the unlock level is reached; any other case
                    // falls through to the continuous check.
                    if (user.isNewLoginBonus && activityConfig.currentOpenedLoginBonusType.Count > 0 && !user.isFirstEnterGame && user.GetMaxClearedMainLevel() >= settings.loginBonusUnlockLevel)
                    {
                        LoginBonusPopup();
                    }
                    else
                    {
                        ContinousLoginBonusPopup();
                    }
                },
            });
        }

        void LoginBonusPopup()
        {
            // Only the first open bonus type is used. At 7 or more its progress is clamped to 7
            // and the view is skipped, so a stored 9 becomes 7.
            if (user.currentLoginBonuses[activityConfig.currentOpenedLoginBonusType[0]] >= 7)
            {
                user.currentLoginBonuses[activityConfig.currentOpenedLoginBonusType[0]] = 7;
                ContinousLoginBonusPopup();
            }
            else
            {
                UIManager.OpenUI<LoginBonusView_UGUI>(new UIViewArgs.OpenLoginBonusArg
                {
                    loginBonusType = activityConfig.currentOpenedLoginBonusType[0],
                    isFirstOpen = true,
                    onCloseAction = () =>
                    {
                        ContinousLoginBonusPopup();
                    },
                });
            }
        }

        void ContinousLoginBonusPopup()
        {
            pitayaService.CheckContinousLoginBonus();
        }
    }
}
