/*
 * Component naming a factory item's type as a string; the two static constants hold the known type
 * names viral and spider.
 */
using Alsanor.Utils.Math;
using UnityEngine;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
    public class FactoryType : Hex4Component
    {
        public static string VIRAL = "viral";
        public static string SPIDER = "spider";

        public FactoryType()
        {

        }

        public string type { get; set; }

        public override string ToString()
        {
            return string.Format("[FactoryType: {0}", type);
        }
    }
}
