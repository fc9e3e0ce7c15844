/*
 * Declares the payload classes sent through the event manager during play, all derived from
 * BaseEventArg. They cover board drag, tap and swap events carrying board indexes, score and
 * objective updates, and combo, skill-charge and avatar animation requests, plus a few marker
 * events with no fields. A second namespace holds payloads for item effects applied before a level
 * starts.
 */
using System.Collections.Generic;
using GamingEventArgs;

namespace GamingEventArgs{
public class UpdateObjectiveAndScoreEventArg : calmefen.Base.BaseEventArg
{
    /// <summary>
    /// The objective totals travel as a list that starts out empty, so a receiver can iterate it
    /// even if the sender adds nothing.
    /// </summary>
    public List<int> conditionTotalList = new List<int>();
    public int score;
}

public class UpdateAvatarAnimationEventArg : calmefen.Base.BaseEventArg
{
    public bool isLoop = false;
    public string animationName = string.Empty;
}

public class BoardDragStartEventArg : calmefen.Base.BaseEventArg
{
    public int startIndex;
}

public class BoardDragEventArg : calmefen.Base.BaseEventArg
{
    public int startIndex;
    public int endIndex;
}

public class BoardDragEndEventArg : calmefen.Base.BaseEventArg
{
    public int startIndex;
    public int endIndex;
}

public class BoardTapEventArg : calmefen.Base.BaseEventArg
{
    public int index;
}

public class BoardSwapSuccessArg : calmefen.Base.BaseEventArg
{
    public int startIndex;
    public int endIndex;
}

public class PlayCombosAnim : calmefen.Base.BaseEventArg
{
    public int comboNum;
    public bool isLastCombo;
}

public class RandBoardIndexArg : calmefen.Base.BaseEventArg
{
    public bool isRanding;
}

public class GameWinArg : calmefen.Base.BaseEventArg
{
    
}

public class SelectHeadItemMsgArg : calmefen.Base.BaseEventArg
{
    public int id;
}

//播放飞行的小鸟投掷炸弹的动画
public class PlayFlyBirdSpawnBombAnimation : calmefen.Base.BaseEventArg
{
}

public class PlayChargeSkillAnimation : calmefen.Base.BaseEventArg
{
    public Entitas.Entity item;
    public float amount;
}

public class ChargeSkillAnimationEnd : calmefen.Base.BaseEventArg
{
    public float amount;
}

public class OnAnyInputArg : calmefen.Base.BaseEventArg
{
}

public class ComboCorrectAmountTipsArg : calmefen.Base.BaseEventArg
{
    public string hintMessage;
}
}

namespace PreStartGameEventArgs{

public class StartItemEffect_AddStepArg : calmefen.Base.BaseEventArg
{
    public int addStep;
}

public class StartItemEffect_ChargeSkillArg : calmefen.Base.BaseEventArg
{
    public int addCharge;
}

public class StartItemEffect_AddScoreArg : calmefen.Base.BaseEventArg
{
    public int addScorePercent;
}

public class StartItemEffect_RandomBombArg : calmefen.Base.BaseEventArg
{
    /// <summary>
    /// Both lists start empty rather than null, so receivers can read them when no bombs are added.
    /// </summary>
    public List<string> bombs = new List<string>();
    public List<int> bombNum = new List<int>();
}
}
