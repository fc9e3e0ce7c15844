namespace calmefen
{
    /// <summary>
    /// Plays an inner action over the same duration with a changing speed. The control points give
    /// the relative speed at moments of the run (time 0..1); the inner action's progress is the
    /// distance covered under that speed curve, so it still ends exactly at the end.
    /// </summary>
    public class Accelerate : ActionS
    {
        public enum AccelerateMode
        {
            /// <summary>
            /// The speed follows the parabola through the three control points.
            /// </summary>
            ParabolaMode,
        }

        public class ControlPoint
        {
            public float time;
            public float speed;

            public ControlPoint(float time, float speed)
            {
                this.time = time;
                this.speed = speed;
            }
        }

        ActionS _action;
        // speed(t) = _a * t * t + _b * t + _c
        float _a;
        float _b;
        float _c;
        float _total;

        public static Accelerate Create(ActionS action, ControlPoint start, ControlPoint middle, ControlPoint end, AccelerateMode mode)
        {
            Accelerate accelerate = new Accelerate();
            accelerate._action = action;
            accelerate.Duration = action.Duration;
            accelerate.FitParabola(start, middle, end);
            return accelerate;
        }

        void FitParabola(ControlPoint p0, ControlPoint p1, ControlPoint p2)
        {
            float d0 = (p0.time - p1.time) * (p0.time - p2.time);
            float d1 = (p1.time - p0.time) * (p1.time - p2.time);
            float d2 = (p2.time - p0.time) * (p2.time - p1.time);
            if (d0 == 0f || d1 == 0f || d2 == 0f)
            {
                // Points at the same moment describe no curve: keep a constant speed.
                _a = 0f;
                _b = 0f;
                _c = 1f;
            }
            else
            {
                float w0 = p0.speed / d0;
                float w1 = p1.speed / d1;
                float w2 = p2.speed / d2;
                _a = w0 + w1 + w2;
                _b = -(w0 * (p1.time + p2.time) + w1 * (p0.time + p2.time) + w2 * (p0.time + p1.time));
                _c = w0 * p1.time * p2.time + w1 * p0.time * p2.time + w2 * p0.time * p1.time;
            }
            _total = Distance(1f);
            if (_total <= 0f)
            {
                _a = 0f;
                _b = 0f;
                _c = 1f;
                _total = 1f;
            }
        }

        float Distance(float t)
        {
            return ((_a / 3f * t + _b / 2f) * t + _c) * t;
        }

        protected override void OnBegin()
        {
            _action.Begin(Target);
        }

        protected override void OnUpdate(float percent)
        {
            _action.SetProgress(percent >= 1f ? 1f : Distance(percent) / _total);
        }
    }
}
