/*
 * Provides only a lazily created shared AITap instance; the class has no fields or methods beyond
 * that.
 */
namespace Hex4AI
{
    public class AITap
    {
        public static AITap Instance
        {
            get {
                if (_instance == null) {
                    _instance = new AITap();
                }
                return _instance;
            }
        }

        private static AITap _instance = null;

        public AITap()
        {
            
        }
        
    }
}
