/*
 * Component holding string key-value data. The dictionary is created in the constructor, and
 * outside code can change only its contents.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4 {
    [Game]
    public class Serialization : Hex4Component {
        public Serialization() {
            data = new Dictionary<string, string>();
        }

        public IDictionary<string, string> data {
            get;
            private set;
        }
    }
}
