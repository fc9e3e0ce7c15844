/*
 * Downloads 128 by 128 profile pictures for the local player and each user in usersPlayingGame and
 * hands the bytes to the sibling ImageCachingService under the user's imageId. Each picture is
 * fetched by its own coroutine from the Graph picture URL using the current access token.
 * onImageUpdate fires once per stored picture, not once per batch.
 */
using System;
using System.Collections;
using System.Text;
using Facebook.Unity;
using UnityEngine;

namespace Alsanor.Hex4 {
    [RequireComponent(typeof(ImageCachingService))]
    [RequireComponent(typeof(FacebookService))]
    public class FacebookImageService : MonoBehaviour {
        static readonly Vector2 FACEBOOK_IMAGE_SIZE = new Vector2(128, 128);

        public event Action onImageUpdate = () => {};

        private ImageCachingService _imageCachingService;
        private FacebookService _facebookService;


        /// <summary>
        /// The RequireComponent attributes guarantee both components are on the same GameObject.
        /// </summary>
        private void Awake() {
            _facebookService    = GetComponent<FacebookService>();
            _imageCachingService = GetComponent<ImageCachingService>();
        }

        /// <summary>
        /// Requires myself to be set and a current access token, since building the URL reads both;
        /// it returns as soon as the coroutines have started, before any picture arrives.
        /// </summary>
        public void LoadAllPictures() {
            Log.Info("FACEBOOK : LOADING USER PICTURES ...");
            LoadPicture(_facebookService.myself.facebookId);
            for (int i = 0; i < _facebookService.usersPlayingGame.Count; i++) {
                LoadPicture(_facebookService.usersPlayingGame[i].facebookId);
            }
            Log.Info("FACEBOOK : LOADING USER PICTURES DONE");
        }

        private void LoadPicture(string facebookId) {
            string url = string.Format("https://graph.facebook.com/{0}/picture?width={1}&height={2}&access_token={3}",
                                       facebookId,
                                       (int)FACEBOOK_IMAGE_SIZE.x,
                                       (int)FACEBOOK_IMAGE_SIZE.y,
                                       AccessToken.CurrentAccessToken.TokenString
            );

            StartCoroutine(
                LoadPictureEnumerator(url, imageData => {
                    // Responses shorter than 300 bytes are treated as an error body rather than an
                    // image and logged as text.
                    if (imageData.Length < 300) {
                        Log.Info("FACEBOOK : Received invalid image from facebook,  id=" + facebookId + ", size=" + imageData.Length + ", content=" + Encoding.Default.GetString(imageData));
                        return;
                    }

                    FacebookUser user;
                    // The user is looked up when the download completes, so a picture arriving
                    // after Logout has cleared users is dropped.
                    if (_facebookService.users.TryGetValue(facebookId, out user)) {
                        _imageCachingService.AddImage(user.imageId, imageData);
                        onImageUpdate();
                    }
                })
            );
        }

        private IEnumerator LoadPictureEnumerator(string url, Action<byte[]> callback) {
            WWW www = new WWW(url);
            // Yielding the WWW object suspends the coroutine until the download finishes or fails.
            yield return www;
            callback(www.bytes);
        }
    }
}
