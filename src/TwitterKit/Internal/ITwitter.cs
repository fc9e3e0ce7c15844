/*
 * Twitter contract: Init with consumer credentials, log in or out, then pass the TwitterSession
 * from Session() to RequestEmail or Compose.
 */
namespace TwitterKit.Internal
{
    internal interface ITwitter
    {
        void Init(string consumerKey, string consumerSecret);
        void LogIn();
        void LogOut();
        TwitterKit.Unity.TwitterSession Session();
        void RequestEmail(TwitterKit.Unity.TwitterSession session);
        void Compose(TwitterKit.Unity.TwitterSession session, string imageUri, string text, string[] hashtags);
    }
}
