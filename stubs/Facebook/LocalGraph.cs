// Stand-in for the Facebook SDK for Unity (Facebook.Unity): the Graph API as the one local player sees it - a profile, no friends, no requests.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    internal static class LocalGraph
    {
        internal const string AppId = "local";
        internal const string UserId = "local-player";
        const string FirstName = "Player";

        internal static FacebookResult Answer(string query, HttpMethod method)
        {
            if (AccessToken.CurrentAccessToken == null)
            {
                return FacebookResult.Failure("An active access token must be used to query information about the current user.", "OAuthException", 2500);
            }
            string path = query ?? string.Empty;
            string fields = null;
            int question = path.IndexOf('?');
            if (question >= 0)
            {
                fields = Parameter(path.Substring(question + 1), "fields");
                path = path.Substring(0, question);
            }
            path = path.Trim('/');
            // The Graph API answers many more paths and methods; here only these two GET paths do,
            // and everything else fails below.
            if (method == HttpMethod.GET && (path == "me" || path == UserId))
            {
                return Profile(fields ?? "id,name");
            }
            if (method == HttpMethod.GET && (path == "me/apprequests" || path == UserId + "/apprequests"))
            {
                // Always empty here, whereas the Graph API lists the player's pending requests.
                return FacebookResult.Success(new Dictionary<string, object> { { "data", new List<object>() } });
            }
            return FacebookResult.Failure("Unsupported " + method.ToString().ToLowerInvariant() + " request. Object with ID '" + path + "' does not exist", "GraphMethodException", 100);
        }

        /// <summary>
        /// Fields are separated by top-level commas; "friends.fields(...)" asks for the friends edge,
        /// which is empty.
        /// </summary>
        static FacebookResult Profile(string fields)
        {
            var profile = new Dictionary<string, object>();
            foreach (string field in SplitFields(fields))
            {
                string name = field;
                int end = name.IndexOfAny(new[] { '.', '{', '(' });
                if (end >= 0)
                {
                    name = name.Substring(0, end);
                }
                switch (name)
                {
                    case "id":
                        profile["id"] = UserId;
                        break;
                    case "first_name":
                    case "name":
                        // Both fields give one fixed name here, whereas the Graph API gives the
                        // user's full name for name.
                        profile[name] = FirstName;
                        break;
                    case "devices":
                        profile["devices"] = new List<object>();
                        break;
                    case "friends":
                        // Always empty with a total of zero, and any subfields asked for are
                        // ignored.
                        profile["friends"] = new Dictionary<string, object>
                        {
                            { "data", new List<object>() },
                            { "summary", new Dictionary<string, object> { { "total_count", 0 } } }
                        };
                        break;
                    default:
                        return FacebookResult.Failure("(#100) Tried accessing nonexisting field (" + name + ")", "OAuthException", 100);
                }
            }
            return FacebookResult.Success(profile);
        }

        static List<string> SplitFields(string fields)
        {
            var list = new List<string>();
            int depth = 0;
            int start = 0;
            for (int i = 0; i <= fields.Length; i++)
            {
                if (i == fields.Length || (fields[i] == ',' && depth == 0))
                {
                    string field = fields.Substring(start, i - start).Trim();
                    if (field.Length > 0)
                    {
                        list.Add(field);
                    }
                    start = i + 1;
                }
                else if (fields[i] == '(' || fields[i] == '{')
                {
                    depth++;
                }
                else if (fields[i] == ')' || fields[i] == '}')
                {
                    depth--;
                }
            }
            return list;
        }

        static string Parameter(string queryString, string key)
        {
            foreach (string pair in queryString.Split('&'))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0 && pair.Substring(0, equals) == key)
                {
                    return Uri.UnescapeDataString(pair.Substring(equals + 1));
                }
            }
            return null;
        }
    }
}
