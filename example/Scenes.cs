/*
 * Builds each scene's objects in code. Build picks a scene by name. The Editor and AI cases
 * instantiate a registered prefab and keep it alive across loads, and the AI case then builds the
 * first scene as well. Loading creates persistent camera, loading-screen and audio objects. Main
 * creates the camera, the game root and the services.
 */
using Alsanor.Hex4;
using Alsanor.ThreadSafe;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Hex4Example
{
    /// <summary>
    /// The objects each scene holds, as the Unity editor would have saved them.
    /// </summary>
    public static class Scenes
    {
        public static void Build(string sceneName)
        {
            // Names are matched exactly. An unknown name reaches default, which logs an error and
            // builds nothing.
            switch (sceneName)
            {
                case "SplashLoading":
                    new GameObject("SplashLoading").AddComponent<SplashLoading>();
                    break;
                case "Loading":
                    BuildLoading();
                    break;
                case "Main":
                    BuildMain();
                    break;
                case "Editor":
                    // The editor's loader starts the game on top; its UI root stays through the
                    // Loading and Main scenes, which load in single mode.
                    Object.DontDestroyOnLoad(Object.Instantiate(Resources.Load<GameObject>("Prefabs/Editor/EditorUIRoot")));
                    new GameObject("EditorLoader").AddComponent<EditorLoader>();
                    break;
                case "AI":
                    // The auto-player's scene: its AIManager stays while the game starts as from
                    // the first scene.
                    Object.DontDestroyOnLoad(Object.Instantiate(Resources.Load<GameObject>("Prefabs/AI/AIManager")));
                    // This recursive call adds the first scene's objects next to the AIManager
                    // that was just kept.
                    Build(Host.FirstScene);
                    break;
                default:
                    Debug.LogError("HOST : no scene named " + sceneName);
                    break;
            }
        }

        /// <summary>
        /// The Editor and AI cases load EditorUIRoot and AIManager, which RegisterAll registers, so
        /// those cases depend on this call having been made.
        /// </summary>
        public static void RegisterPrefabs()
        {
            Prefabs.RegisterAll();
        }

        static void BuildLoading()
        {
            Camera camera = new GameObject("UICamera").AddComponent<Camera>();
            camera.tag = "UICamera";
            // The UI camera is kept across scene loads along with the loading objects.
            Object.DontDestroyOnLoad(camera.gameObject);

            GameObject root = new GameObject("LoadingHandler");
            root.tag = "LoadingHandler";
            // While the object is inactive, Unity holds back the Awake and OnEnable of added
            // components. Activating it at the end lets LoadingHandler start with content,
            // loadingAnimation and buttonSkipAnimation already set.
            root.SetActive(false);
            // The loading screen stays up while the main scene starts, which finds it by tag.
            Object.DontDestroyOnLoad(root);
            LoadingHandler handler = root.AddComponent<LoadingHandler>();
            handler.content = Child(root, "content");
            handler.loadingAnimation = Child(handler.content, "loadingAnimation").AddComponent<SkeletonAnimation>();
            handler.loadingAnimation.AnimationName = "title";
            handler.buttonSkipAnimation = Child(handler.content, "buttonSkipAnimation").AddComponent<Button>();
            root.SetActive(true);

            GameObject music = new GameObject("LoadingAudio");
            music.tag = "LoadingAudio";
            Object.DontDestroyOnLoad(music);
            // The player's audio source is added to this same persistent object.
            music.AddComponent<LoadingAudioPlayer>().audioSource = music.AddComponent<AudioSource>();
        }

        static void BuildMain()
        {
            Camera mainCamera = new GameObject("Main Camera").AddComponent<Camera>();
            // Unlike the UICamera, this camera is not marked DontDestroyOnLoad.
            mainCamera.tag = "MainCamera";

            GameObject gameRoot = new GameObject("GameRoot");
            gameRoot.tag = "GameRoot";

            GameObject services = new GameObject("Services");
            services.tag = "Services";
            // Ten service components share the one object tagged "Services".
            services.AddComponent<TickService>();
            services.AddComponent<LifeCycleService>();
            services.AddComponent<ConfigService>();
            services.AddComponent<UserDataService>();
            services.AddComponent<LocalizationService>();
            services.AddComponent<NotificationService>();
            services.AddComponent<AudioService>();
            services.AddComponent<AchievementsService>();
            services.AddComponent<Pitaya.Services.PitayaService>();
            services.AddComponent<MainThreadComputationQueue>();

            new GameObject("FunctionLocker").AddComponent<FunctionLocker>();
            new GameObject("IAPService").AddComponent<Prineza.IAPService>();
            new GameObject("AdService").AddComponent<AdService>();
            GameObject facebook = new GameObject("FacebookService");
            // The object stays inactive while its three components are added, so none of their
            // Awake calls runs until all three exist.
            facebook.SetActive(false);
            facebook.AddComponent<ImageCachingService>();
            facebook.AddComponent<FacebookService>();
            facebook.AddComponent<FacebookImageService>();
            facebook.SetActive(true);
            new GameObject("NotificationPush").AddComponent<NotificationPush>();
            new GameObject("AppsFlyerController").AddComponent<AppsFlyerController>();
            new GameObject("GameObjectAndAssetBundleManager").AddComponent<GameObjectAndAssetBundleManager>();
            new GameObject("AppContext").AddComponent<AppContextView>();
        }

        /// <summary>
        /// Unlike Prefabs.Child, this one takes no component list and gives the child only a plain
        /// Transform.
        /// </summary>
        static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }
    }
}
