/// <summary>
/// Parameter keys of the TestBehaviourTree scene's tree.
/// </summary>
public enum TestTreeParameters
{
    InputMove,
    HeroState
}
