namespace calmefen
{
    /// <summary>
    /// Changes nothing; it only lasts, for sequences and for onFrameFunc driven effects.
    /// </summary>
    public class DelayTime : ActionS
    {
        public static DelayTime Create(float duration)
        {
            DelayTime action = new DelayTime();
            action.Duration = duration;
            return action;
        }

        protected override void OnUpdate(float percent)
        {
        }
    }
}
