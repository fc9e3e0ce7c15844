/*
 * Event payloads for opening, closing and refreshing views, each a BaseEventArg subclass that
 * EventManager dispatches to the handlers registered for its exact type. Each class is a plain
 * field bag with no behaviour, filled in by the sender and read by the handler. The empty classes
 * carry no data, so their type alone picks which handlers run. Fields of list, delegate or object
 * type stay null unless given an initializer or set by the sender.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.signal.impl;
using calmefen.Base;
using Alsanor.Hex4;

namespace UIViewArgs
{
    /// <summary>
    /// This is a separate type from BoostEffectEndtArg despite the identical fields, because
    /// handlers are matched by exact type, so start and end listeners never receive each other's
    /// events.
    /// </summary>
    public class BoostEffectStartArg : BaseEventArg
    {
        public IBoost boost;
        public int index;
        public Signal signal;
    }

    /// <summary>
    /// Raised when the boost effect animation ends; carries the same boost, index and signal as the
    /// start argument.
    /// </summary>
    public class BoostEffectEndtArg : BaseEventArg
    {
        public IBoost boost;
        public int index;
        public Signal signal;
    }

    /// <summary>
    /// Handlers for this type ignore any data beyond the fact that the event fired.
    /// </summary>
    public class CloseJumpViewArg : BaseEventArg
    {}

    public class ClosePauseViewWithQuitLevel : BaseEventArg
    {}

    public class FirstUIAutoPopupArg : BaseEventArg
    {}

    public class UIAutoPopupArg : BaseEventArg
    {}

    public class SetBoardBackgroundArg : BaseEventArg
    {}

    public class OpenAchievementHintViewArg : BaseEventArg
    {
        /// <summary>
        /// Starts as an empty list rather than null, so a handler can iterate it directly; no
        /// entries means no achievements were cleared.
        /// </summary>
        public List<int> clearAchievementIds = new List<int>();
    }

    public class OpenContinousLoginBonusViewArg : BaseEventArg
    {
        public int curLoginDay;
        public bool isReward;
    }

    public class OpenEventMapArg : BaseEventArg
    {
        public int eventMapId;
        /// <summary>
        /// Unlike clearAchievementIds, this list has no initializer and stays null unless the
        /// sender sets it.
        /// </summary>
        public List<string> eventMaps;
    }

    public class OpenJumpViewArg : BaseEventArg
    {
        public int eventMapId;
        /// <summary>
        /// Null unless set, as in OpenEventMapArg.
        /// </summary>
        public List<string> eventMaps;
        public bool isEventMapJumpToMain;
    }

    public class OpenLevelProgressViewArg : BaseEventArg
    {
        public int levelID;
    }

    public class OpenLoginBonusArg : BaseEventArg
    {
        public int loginBonusType;
        public bool isFirstOpen;
        /// <summary>
        /// Null unless set, so a handler must check it before calling.
        /// </summary>
        public Action onCloseAction;
    }

    /// <summary>
    /// A non-empty specialTitle replaces the title the level start view would compute.
    /// </summary>
    public class OpenMapLevelSelectArgs : BaseEventArg
    {
        public int level;
        public string specialTitle = string.Empty;
    }

    public class OpenMapScreenPreviewArg : BaseEventArg
    {
        public List<int> unLocks;
        public List<string> names;
        public Action<int> onClickEvent;
    }

    public class OpenMapScreenViewArg : BaseEventArg
    {
        public int levelID;
    }

    public class OpenMapTreasureBoxStartViewArg : BaseEventArg
    {
        public int unlockLevelID;
        public bool isClearLevel;
        public int clearLevelID;
        public int starCount;
    }

    public class OpenNotEnoughViewArg : BaseEventArg
    {
        /// <summary>
        /// Values follow declaration order, so coin is 0 and NotEnoughMain is 4; an unset
        /// notEnoughType is coin, and reordering changes every stored or compared value.
        /// </summary>
        public enum NotEnoughType
        {
            coin,
            ruby,
            heart,
            NotEnoughCoin,
            NotEnoughMain,
        }

        public NotEnoughType notEnoughType;
    }

    public class OpenNoticePopUpViewArg : BaseEventArg
    {
        public int currentNoticeID;
        public bool autoPopUp;
        public Action onCloseAction;
    }

    public class OpenPictureShareViewArg : BaseEventArg
    {
        public string pictureBookFileName;
    }

    /// <summary>
    /// viewType is the index of the panel the popup shows. A fontSize of 0 keeps the panel's own
    /// size, and an empty propsValue shows no value.
    /// </summary>
    public class OpenPopupMessageViewArg : BaseEventArg
    {
        /// <summary>
        /// Because viewType is a panel index, the order here must match the panels: Confirm is 1
        /// and EventRewardGet is 9, and inserting a member shifts every later one.
        /// </summary>
        public enum ViewType
        {
            Common,
            Confirm,
            EnergyFull,
            PropsDetail,
            GetRewardDetal,
            Lock,
            AdWatch,
            ConnectionError,
            BuyGoods,
            EventRewardGet,
        }

        public ViewType viewType;
        /// <summary>
        /// The string fields default to string.Empty rather than null, while both callbacks stay
        /// null unless set.
        /// </summary>
        public string title = string.Empty;
        public string content = string.Empty;
        public int fontSize;
        public VoiceId tipVoice;
        public Action onClickConfirmOKCallBack;
        public Action onCloseViewCallBack;
        public string propsIconName = string.Empty;
        public string propsValue = string.Empty;
        public RewardConfig.RewardInfo propsInfo;
        public string eventIcon = string.Empty;
        public string eventTitle = string.Empty;
        public RewardConfig.RewardInfo eventRewardInfo_1;
        public RewardConfig.RewardInfo eventRewardInfo_2;
    }

    public class OpenSerialLevelViewArg : BaseEventArg
    {
        public int serialId;
        public bool isClearLevel;
        public int clearLevelID;
        public bool openFromMap;
    }

    /// <summary>
    /// The OpenType values are the shop tab indexes: sales, gems, coins, hearts.
    /// </summary>
    public class OpenShopViewArg : BaseEventArg
    {
        /// <summary>
        /// An arg whose _type is never set holds Sales, the zero value.
        /// </summary>
        public enum OpenType
        {
            Sales,
            Gem,
            Coin,
            Heart,
        }

        public OpenType _type;
    }

    public class RefeshGameShopViewArg : BaseEventArg
    {
        /// <summary>
        /// Uses the same enum as OpenShopViewArg, so opening and refreshing name a tab with
        /// identical values.
        /// </summary>
        public OpenShopViewArg.OpenType shopType;
    }

    public class OpenShowLevelTargetViewArg : BaseEventArg
    {
        /// <summary>
        /// Initialized empty so a handler can read it without a null check.
        /// </summary>
        public List<Transform> tagetPostList = new List<Transform>();
    }

    public class OpenStoryForWhereArg : BaseEventArg
    {
        public bool shouldShowBackgroudMask;
    }

    public class OpenStoryPopupViewArg : BaseEventArg
    {
        /// <summary>
        /// Initialized empty, like tagetPostList.
        /// </summary>
        public List<PictureBookConfig.PictureBookSubInfo> pictureBookInfos = new List<PictureBookConfig.PictureBookSubInfo>();
    }

    public class OpenTaskGetViewArg : BaseEventArg
    {
        public int albumId;
        /// <summary>
        /// Null unless set, unlike the initialized lists above.
        /// </summary>
        public List<int> taskIds;
    }

    public class OpenTaskShareViewArg : BaseEventArg
    {
        public int currentTaskId;
        public string picture;
    }

    public class OpenTaskViewArg : BaseEventArg
    {
        public int taskId;
    }

    public class OpenTutorialPictureBookViewArg : BaseEventArg
    {
        public List<string> pictureBooksFileName;
    }

    /// <summary>
    /// An int left unset is 0.
    /// </summary>
    public class OpenVictoryViewArg : BaseEventArg
    {
        public int starCount;
        public int gameScore;
        public int rewardCount;
        public int firstClearedRewardCount;
        public int remainMoveTimesWinGame;
    }
}
