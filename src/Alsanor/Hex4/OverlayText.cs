/*
 * Holds one hint message, where a new message replaces the current one only at equal or higher
 * priority.
 */
namespace Alsanor.Hex4
{
    public class OverlayText : IOverlayText {

        public OverlayText(){

        }

        public HintMessageType type { get; private set;}
        public string text { get; private set;}

        public void Set(HintMessageType newType, string newText){
            if (newType >= type) {
                type = newType;
                text = newText;
            }
        }

        [PostConstruct]
        public void PostReset() {
            type = HintMessageType.None;
            text = string.Empty;

        }

        /// <summary>
        /// Lowers the priority to None but keeps the text, so the next Set of any type replaces it.
        /// </summary>
        public void Reset() {
            type = HintMessageType.None;
        }
    }
}
