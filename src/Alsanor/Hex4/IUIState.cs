/*
 * Exposes read-only sub-states for screens such as the world map, game, victory, defeat, level
 * info and login bonus, each a type nested in UIState. Only the rename flag can be set through
 * this interface.
 */
namespace Alsanor.Hex4
{
    public interface IUIState
    {
        UIState.WorldMap worldMap { get; }
        UIState.AvatarState avatarState { get; }
        UIState.IdentityConflictState identityConflictState { get; }
        UIState.DefeatView defeatViewState { get; }
        UIState.UnlockLevel unlockLevel { get;}
        UIState.VictoryView victoryView { get; }
        UIState.SNSShareState snsShareState { get; }
        UIState.RankState rankState { get; }
        UIState.Game gameState { get; }
        UIState.PopupComplete popupComplete { get; }
        UIState.LevelInfo levelInfo { get; }
        bool rename { get; set; }
        UIState.ContinousLoginBonus continousLoginBonus { get;}
    }
}
