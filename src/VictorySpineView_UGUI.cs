/*
 * Plays the victory screen's Spine animations for a star count of 1 to 3. PlayAvatarAnimation runs
 * first: it stores the star count, hides the full-screen layer, picks the avatar's intro animation
 * and hooks a Complete handler that follows it with a matching looping animation.
 * PlayFullScreenVictoryAnimation takes a TrackEntry, so it fits a Spine event delegate. It shows
 * the full-screen layer, plays the title animation and sound for the same star count, and raises a
 * completion event when that animation ends.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Hex4;
using calmefen;
using calmefen.Base;

public class VictorySpineView_UGUI : MonoBehaviour
{
    public SkeletonGraphic spineAvatar;
    public SkeletonGraphic spineFullScreen;

    /// <summary>
    /// Holds the star count from the last PlayAvatarAnimation call, and every animation name chosen
    /// in this class depends on it. Any value other than 1, 2 or 3 gives an empty name.
    /// </summary>
    private int _startCount = 0;

    public void PlayFullScreenVictoryAnimation(TrackEntry trackEntry) {
        // The win sound plays for every star count, while the extra clear-score sound below plays
        // only for 1 to 3.
        ModelInstance.Instance.audioService.Play(AudioId.WinLevel, 0.26f, true);
        spineFullScreen.gameObject.SetActive(true);
        // The color is reset to opaque white each time, which replaces any color set before.
        spineFullScreen.color = new Color(1, 1, 1, 1);
        var stageClearTitleSpineAniName = string.Empty;
        switch (_startCount) {
            case 1: 
                stageClearTitleSpineAniName = "stage clear_nigiyakasshi1";
                ModelInstance.Instance.audioService.Play(AudioId.clearScore1, 0.26f, true);
                break;
            case 2: 
                stageClearTitleSpineAniName = "stage clear_nigiyakasshi2";
                ModelInstance.Instance.audioService.Play(AudioId.clearScore2, 0.26f, true);
                break;
            case 3: 
                stageClearTitleSpineAniName = "stage clear_nigiyakasshi3";
                ModelInstance.Instance.audioService.Play(AudioId.clearScore3, 0.26f, true);
                break;
            default:
                stageClearTitleSpineAniName = string.Empty;
                break;
        }
        GlobalGameFunction.PlaySpineAnimationSafe(spineFullScreen, stageClearTitleSpineAniName, false);
        GlobalGameFunction.OnSpineAnimationEndCallBack(
            spineFullScreen, 
            () => {
                // The completion event is raised only when some listener is registered for it.
                if (EventManager.HasEventID<UIEventArgs.VictorySpineCompletedArg>() == true) {
                    this.InvokeEvent(new UIEventArgs.VictorySpineCompletedArg());
                }
            });
    }

    public void PlayAvatarAnimation(int starCount)
    {
        // The star count must be stored before the avatar branch below, since the Play methods and
        // their Complete handlers read it.
        _startCount = starCount;
        spineFullScreen.gameObject.SetActive(false);
        this.ForIPhoneX();
        var curCharacterId = ModelInstance.Instance.user.GetCurrentAvatar();
        var curCharacterInfo = AvatarConfig.Instance.GetAvatar(curCharacterId);

        var avatarSpineAnimationName = string.Empty;
        // Only Lala gets its own animation set. Every other type, listed or not, falls back to the
        // Kiki animations, and unlisted types also log an error.
        switch (curCharacterInfo.type) {
            case AvatarConfig.AvatarType.Kiki:
                PlayKikiStageClearAnimation(out avatarSpineAnimationName);
                break;
            case AvatarConfig.AvatarType.Lala:
                PlayLalaStageClearAnimation(out avatarSpineAnimationName);
                break;
            case AvatarConfig.AvatarType.Aoishota:
                PlayKikiStageClearAnimation(out avatarSpineAnimationName);
                break;
            case AvatarConfig.AvatarType.Cinnamon:
            case AvatarConfig.AvatarType.KT:
            case AvatarConfig.AvatarType.Sakura:
            case AvatarConfig.AvatarType.Pink7:
            case AvatarConfig.AvatarType.Pink8:
            case AvatarConfig.AvatarType.Black9:
            case AvatarConfig.AvatarType.Black10:
            case AvatarConfig.AvatarType.Mell:
            case AvatarConfig.AvatarType.Mell2:
            case AvatarConfig.AvatarType.pn1:
            case AvatarConfig.AvatarType.pn2:
            case AvatarConfig.AvatarType.gude1:
            case AvatarConfig.AvatarType.gude2:
            case AvatarConfig.AvatarType.airi1:
            case AvatarConfig.AvatarType.airi2:
            case AvatarConfig.AvatarType.airi3:
                PlayKikiStageClearAnimation(out avatarSpineAnimationName);
                break;
            default:
                Log.Error("VictoryView_UGUI RefreshView error: unsupport avatar type=" + curCharacterInfo.type);
                PlayKikiStageClearAnimation(out avatarSpineAnimationName);
                break;
        }
        // The chosen method fills avatarSpineAnimationName as an out parameter, and it is empty
        // for a star count outside 1 to 3.
        GlobalGameFunction.PlaySpineAnimationSafe(spineAvatar, avatarSpineAnimationName, false);
    }

    private void ForIPhoneX() {
        // Screen sizes are ints, so this is integer division. A height of 2436 over a width of
        // 1125 gives 2 and scales the full-screen layer by 1.25. A height of 1920 over a width of
        // 1080 gives 1 and leaves the scale as it is.
        if (Screen.height / Screen.width >= 2) {
            spineFullScreen.transform.localScale = new Vector3(1.25f, 1.25f, 1);
        }
    }

    private void PlayKikiStageClearAnimation(out string avatarSpineAnimationName) {
        // Removing the handler before adding it keeps exactly one subscription when the view is
        // played again, so one completion does not start the loop twice.
        spineAvatar.AnimationState.Complete -= KikiAnimationState_Complete;
        switch (_startCount) {
            case 1: 
                avatarSpineAnimationName = "stage clear kiki 1";
                break;
            case 2: 
                avatarSpineAnimationName = "stage clear kiki 1+2";
                break;
            case 3: 
                avatarSpineAnimationName = "stage clear kiki 1+2+3";
                break;
            default:
                avatarSpineAnimationName = string.Empty;
                break;
        }
        spineAvatar.AnimationState.Complete += KikiAnimationState_Complete;
    }

    /// <summary>
    /// This handler runs whenever an animation on the avatar's state completes, including passes of
    /// the looping animation it starts. It picks the loop for the stored star count; for example, 2
    /// stars gives "stage clear kiki 2 roop".
    /// </summary>
    private void KikiAnimationState_Complete (TrackEntry trackEntry) {
        var avatarAnimationName = string.Empty;
        switch (_startCount) {
            case 1:
                avatarAnimationName = "stage clear kiki 1 roop";
                break;
            case 2: 
                avatarAnimationName = "stage clear kiki 2 roop";
                break;
            case 3: 
                avatarAnimationName = "stage clear kiki 3 roop";
                break;
            default:
                avatarAnimationName = string.Empty;
                break;
        }
        GlobalGameFunction.PlaySpineAnimationSafe(spineAvatar, avatarAnimationName, true);
    }

    private void PlayLalaStageClearAnimation(out string avatarSpineAnimationName) {
        // Follows the same unsubscribe-then-subscribe order as the Kiki version, using the Lala
        // handler.
        spineAvatar.AnimationState.Complete -= LalaAnimationState_Complete;
        switch (_startCount) {
            case 1: 
                avatarSpineAnimationName = "stage clear lala 1";
                break;
            case 2: 
                avatarSpineAnimationName = "stage clear lala 1+2";
                break;
            case 3: 
                avatarSpineAnimationName = "stage clear lala 1+2+3";
                break;
            default:
                avatarSpineAnimationName = string.Empty;
                break;
        }
        spineAvatar.AnimationState.Complete += LalaAnimationState_Complete;
    }

    /// <summary>
    /// This is the Lala counterpart of the Kiki handler: it plays the looping animation for the
    /// stored star count.
    /// </summary>
    private void LalaAnimationState_Complete (TrackEntry trackEntry) {
        var avatarAnimationName = string.Empty;
        switch (_startCount) {
            case 1:
                avatarAnimationName = "stage clear lala 1 roop";
                break;
            case 2: 
                avatarAnimationName = "stage clear lala 2 roop";
                break;
            case 3: 
                avatarAnimationName = "stage clear lala 3 roop";
                break;
            default:
                avatarAnimationName = string.Empty;
                break;
        }
        GlobalGameFunction.PlaySpineAnimationSafe(spineAvatar, avatarAnimationName, true);
    }
}
