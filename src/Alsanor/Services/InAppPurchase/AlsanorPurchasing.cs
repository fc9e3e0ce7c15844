/*
 * Starts in-app purchasing. It makes one persistent companion game object and asks the
 * configuration builder for a store. For an Apple or Google Play store, it attaches the matching
 * behaviour component, which receives native messages by game object name and forwards them to
 * that store. It then wraps the store in a StoreController and a StoreCallback tied to the
 * listener. The store is initialized before products are requested, because the stores report
 * product results through the callback that Initialize stores.
 */
using System.Linq;
using UnityEngine;
using Alsanor.Services.InAppPurchase.Configuration;
using Alsanor.Services.InAppPurchase.Controller;
using Alsanor.Services.InAppPurchase.Stores;

namespace Alsanor.Services.InAppPurchase
{
    /// <summary>
    /// Woogapurchasing.
    /// </summary>
    public static class AlsanorPurchasing
    {
        /// <summary>
        /// Native plugins address their callbacks to a game object by this name, and the stores
        /// pass it to their native side.
        /// </summary>
        public const string CompanionGameObjectName = "PaymentGameObject";
        private static GameObject _companionGameObject;

        /// <summary>
        /// Initialize the purchase system with an IStoreListener and Configurationbuilder
        /// </summary>
        /// <param name="listener">IStoreListener.</param>
        /// <param name="cb">ConfigurationBuilder.</param>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder cb)
        {
            ThreadSafe.Unity3D.Init();
            
            // The object is created once and kept across scene loads, so a repeated Initialize
            // reuses it and its components.
            if (_companionGameObject == null)
            {
				_companionGameObject = new GameObject(CompanionGameObjectName);
                MonoBehaviour.DontDestroyOnLoad(_companionGameObject);
            }
            IUnityStore store = cb.InstantiateStore();
            
            // Any other store type, such as the stub store, gets no behaviour component, because
            // it receives no native messages.
            if (store is AppleStore)
            {
                AppleStoreBehaviour appleStoreBehaviour = GetOrCreateStoreBehaviour<AppleStoreBehaviour>();
                // On a repeat Initialize, the existing component's store field is replaced by the
                // new store.
                appleStoreBehaviour.store = (AppleStore) store;
            }
            else if (store is GooglePlayStore)
            {
                GooglePlayStoreBehaviour playStoreBehaviour = GetOrCreateStoreBehaviour<GooglePlayStoreBehaviour>();
                playStoreBehaviour.store = (GooglePlayStore) store;
            }

            var storeController = new StoreController(store);
            
            StoreCallback callback = new StoreCallback(storeController, listener);
            store.Initialize(callback);
            store.RetrieveProducts(cb.products.ToArray());
        }

        /// <summary>
        /// Returns the first component of type T on the companion object, adding one if none
        /// exists. The companion object must already exist, which Initialize ensures before calling
        /// this.
        /// </summary>
        private static T GetOrCreateStoreBehaviour<T>() where T : Component
        {
            T storeBehaviour;
            if (_companionGameObject.GetComponents<T>().Length == 0)
            {
                storeBehaviour = _companionGameObject.AddComponent<T>();
            }
            else
            {
                storeBehaviour = _companionGameObject.GetComponents<T>()[0];
            }
            return storeBehaviour;
        }
    }
}
