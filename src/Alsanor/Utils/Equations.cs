/*
 * Stateless curves, each usable as an EquationDelegate. At t = 0 every one returns b, and at t = d
 * every one returns b + c. They differ only in how the value moves between those two points.
 */
namespace Alsanor.Utils
{
    /// <summary>
    /// Easing curves matching EquationDelegate: t runs from 0 to d, the result from b to b + c.
    /// </summary>
    public static class Equations
    {
        public static float Linear(float t, float d, float b, float c)
        {
            return c * t / d + b;
        }

        public static float QuadEaseIn(float t, float d, float b, float c)
        {
            t /= d;
            return c * t * t + b;
        }

        public static float QuadEaseOut(float t, float d, float b, float c)
        {
            t /= d;
            // Same as c*t*(2 - t). The rate of change is 2c at the start of the normalised time
            // and falls to zero at the end.
            return -c * t * (t - 2f) + b;
        }

        public static float QuadEaseInOut(float t, float d, float b, float c)
        {
            // Time is counted in half-durations: t below 1 is the speeding-up half, and 1 to 2 is
            // the slowing half. For example, t = 0.75d becomes 1.5, then 0.5 after the shift,
            // giving b + 0.875c.
            t /= d * 0.5f;
            if (t < 1f)
            {
                return c * 0.5f * t * t + b;
            }
            t -= 1f;
            return -c * 0.5f * (t * (t - 2f) - 1f) + b;
        }

        public static float SineEaseOut(float t, float d, float b, float c)
        {
            return c * (float)System.Math.Sin(t / d * (System.Math.PI * 0.5)) + b;
        }
    }
}
