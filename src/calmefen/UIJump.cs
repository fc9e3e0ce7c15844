/*
 * Turns a view name string into the matching UIManager.OpenUI call. Most names map one-to-one to a
 * view type. The four shop names all open GameShopView_UGUI and differ only in the OpenType passed
 * in OpenShopViewArg. Known names report true; unknown names are logged and report false.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Net.Sockets;
using System.Collections.Generic;

namespace calmefen
{
    public class UIJump
    {
        static Dictionary<string, int> dvd;

        /// <summary>
        /// 打开界面
        /// </summary>
        /// <param name="formName">UIView不带后缀的名</param>
        /// <returns>是否成功打开</returns>
        public static bool Jump(string formName)
        {
            // String switch matching is exact and case-sensitive, and a null formName matches no
            // case, so it ends in default.
            switch (formName)
            {
                case "NoticeView_UGUI":
                    calmefen.UIManager.OpenUI<NoticeView_UGUI>();
                    return true;
                case "NoticeDetailView_UGUI":
                    calmefen.UIManager.OpenUI<NoticeDetailView_UGUI>();
                    return true;
                case "MapScreenView_UGUI":
                    calmefen.UIManager.OpenUI<MapScreenView_UGUI>();
                    return true;
                case "MapLevelStartView_UGUI":
                    calmefen.UIManager.OpenUI<MapLevelStartView_UGUI>();
                    return true;
                case "VictoryView_UGUI":
                    calmefen.UIManager.OpenUI<VictoryView_UGUI>();
                    return true;
                case "TutorialPictureBookView_UGUI":
                    calmefen.UIManager.OpenUI<TutorialPictureBookView_UGUI>();
                    return true;
				case "GameMenuView_UGUI":
					calmefen.UIManager.OpenUI<GameMenuView_UGUI>();
					return true;
                case "AvatarView_UGUI":
                    calmefen.UIManager.OpenUI<AvatarView_UGUI>();
                    return true;
                case "GameSkillView_UGUI":
                    calmefen.UIManager.OpenUI<GameSkillView_UGUI>();
                    return true;
                // Shop names are not view type names; each one picks the shop tab through
                // OpenShopViewArg._type, so "ruby_shop" opens the shop with OpenType.Gem.
                case "coin_shop":
					calmefen.UIManager.OpenUI<GameShopView_UGUI>(new UIViewArgs.OpenShopViewArg()
					{
						_type = UIViewArgs.OpenShopViewArg.OpenType.Coin,
					});
                    // Cases that break instead of returning still reach the return true after the
                    // switch, so both styles give the same result.
                    break;
				case "ruby_shop":
					calmefen.UIManager.OpenUI<GameShopView_UGUI>(new UIViewArgs.OpenShopViewArg()
					{
						_type = UIViewArgs.OpenShopViewArg.OpenType.Gem,
					});
					break;
				case "heart_shop":
					calmefen.UIManager.OpenUI<GameShopView_UGUI>(new UIViewArgs.OpenShopViewArg()
					{
						_type = UIViewArgs.OpenShopViewArg.OpenType.Heart,
					});
				break;
				case "sales_shop":
					calmefen.UIManager.OpenUI<GameShopView_UGUI>(new UIViewArgs.OpenShopViewArg()
					{
						_type = UIViewArgs.OpenShopViewArg.OpenType.Sales,
					});
					break;
                case "GameTaskView_UGUI":
                    calmefen.UIManager.OpenUI<GameTaskView_UGUI>();
                    break;
                case "StoryView_UGUI":
                    calmefen.UIManager.OpenUI<StoryView_UGUI>();
                    break;
                // A new view needs its own case here; otherwise its name is logged and rejected.
                default:
                    Log.Error("UIJump error: unsupport view name=" + formName);
                    return false;
            }
            return true;
        }
    }
}
