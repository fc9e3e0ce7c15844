/*
 * Wraps one incoming Facebook request dictionary and reads its type and sender through lookups
 * that tolerate missing keys. Assigning content parses the request's "data" field from a JSON
 * string into a nested dictionary in place, so type and data read from that parsed form. Every
 * read goes through GetData, which falls back to an empty string or a shared empty dictionary when
 * a key or the source dictionary is missing.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using MiniJSON = Facebook.MiniJSON.Json;


namespace Alsanor.Hex4 {
    public class FBRequest {
        /// <summary>
        /// One shared fallback is returned to every caller, so it should not be written to.
        /// </summary>
        static readonly IDictionary<string, object> emptyDict = new Dictionary<string, object>();

        IDictionary<string, object> _content;
        public FBRequest(string id) {
            this.id = id;
        }
        public string id { get; private set; }
        public IDictionary<string, object> content {
            get {
                return _content;
            }
            // The assigned dictionary itself is changed, because its "data" entry is replaced by
            // the deserialized value, so value must not be null and callers see the parsed form
            // afterwards.
            set {
                _content = value;
                var json = GetString(_content, "data");
                _content["data"] = MiniJSON.Deserialize(json);
            }
        }

        public string type {
            get {
                return GetString(data, "type");
            }
        }

        public string senderName
        {
            get {
                // A missing "from" entry yields the empty dictionary, and the name lookup then
                // gives an empty string rather than null.
                var from = GetDict(content, "from");
                return GetString(from, "first_name");
            }
        }

        public string senderId {
            get {
                var from = GetDict(content, "from");
                return GetString(from, "id");
            }
        }

        public IDictionary<string, object> data {
            get {
                return GetDict(content, "data");
            }
        }

        static IDictionary<string, object> GetDict(IDictionary<string, object> dict, string key) {
            return GetData<IDictionary<string, object>>(dict, key, emptyDict);
        }

        static string GetString(IDictionary<string, object> dict, string key) {
            return GetData<string>(dict, key, string.Empty);
        }

        /// <summary>
        /// TryGetValue writes null into res on a miss, so the default is assigned again afterwards,
        /// and a null dict keeps defValue. A key holding a value of another type makes the cast
        /// throw, and a key holding null returns null.
        /// </summary>
        static T GetData<T>(IDictionary<string, object> dict, string key, T defValue) {
            object res = defValue;
            if (dict != null && !dict.TryGetValue(key, out res))
                res = defValue;
            return (T)res;
        }
    }

    public class FBRequestType {
        public const string ASK_FOR_LIFE = "ask_for_life";
        public const string ASK_FOR_ENERGY = "ask_for_energy";
        public const string ASK_FOR_BOOST_SPEEDUP = "ask_for_boost_speedup";
        public const string ASK_FOR_COMPANION_PRECHARGE = "ask_for_companion_precharge";

        public const string SEND_LIFE = "send_life";
        public const string SEND_ENERGY = "send_energy";
        public const string SEND_BOOST_SPEEDUP = "send_boost_speedup";
        public const string SEND_COMPANION_PRECHARGE = "send_companion_precharge";

        public const string THANK_FOR_LIFE = "thanks_for_life";
        public const string THANK_FOR_ENERGY = "thanks_for_energy";
        public const string INVITE = "invite";
        /// <summary>
        /// Holds each type above except INVITE.
        /// </summary>
        public static string[] all = new string[]{
            ASK_FOR_LIFE,
            ASK_FOR_ENERGY,
            ASK_FOR_BOOST_SPEEDUP,
            ASK_FOR_COMPANION_PRECHARGE,

            SEND_LIFE,
            SEND_ENERGY,
            SEND_BOOST_SPEEDUP,
            SEND_COMPANION_PRECHARGE,

            THANK_FOR_LIFE,
            THANK_FOR_ENERGY
        };
    }
}
