/*
 * Fades out the tutorial overlay once a gem swap has happened. It hides the tutorial UI when that
 * UI exists. It then gives every Tutorial-layer entity an Opacity target of 0 over 0.3 seconds,
 * plus the UpdateOpacity marker, so the fade tween runs for each of them.
 */
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class TutorialGemSwapHappendHelper
    {
        [Inject]
        public IBoard board { get; set; }

        public void Execute()
        {
            TweenCoverOpacity();
        }

        void TweenCoverOpacity()
        {
            if(null != calmefen.UIManager.GetUIComponent<TutorialGameView_UGUI>())
            {
                calmefen.UIManager.HideUI<TutorialGameView_UGUI>();
            }
            
            for (var i = 0; i < board.count; i++)
            {
                var item = board.GetItemAt(LayerId.Tutorial, i);

                if (item != null)
                {
                    var opacity = item.AddComponent<Opacity>(CId.Opacity);
                    opacity.alpha = 0;
                    opacity.tweenTime = 0.3f;
                    item.EnsureComponent(CId.UpdateOpacity);

                }
            }
        }
    }
}
