// Stand-in for the Zendesk support SDK (ZendeskSDK): the help centre and the request form are only logged, nothing is shown or sent.
using UnityEngine;

namespace ZendeskSDK
{
    public static class ZDKHelpCenter
    {
        public class HelpCenterOptions
        {
            public ContactConfiguration ContactConfiguration { get; set; }
        }

        public class ContactConfiguration
        {
            public string RequestSubject { get; set; }
            public string[] Tags { get; set; }
            public string AdditionalInfo { get; set; }
        }

        public static void ShowHelpCenter(HelpCenterOptions options)
        {
            ContactConfiguration contact = options != null ? options.ContactConfiguration : null;
            Debug.Log("Zendesk: help centre" + (contact != null ? " for '" + contact.RequestSubject + "' " + Tags(contact.Tags) : string.Empty) + " - not shown");
        }

        internal static string Tags(string[] tags)
        {
            return tags != null ? "[" + string.Join(", ", tags) + "]" : "[]";
        }
    }

    public class ZDKRequestCreationConfig
    {
        public string RequestSubject { get; set; }
        public string[] Tags { get; set; }
        public string AdditionalRequestInfo { get; set; }
    }

    public static class ZDKRequests
    {
        public static void ShowRequestCreationWithConfig(ZDKRequestCreationConfig config)
        {
            Debug.Log("Zendesk: request form for '" + config.RequestSubject + "' " + ZDKHelpCenter.Tags(config.Tags) + " - not shown, nothing sent");
        }
    }
}
