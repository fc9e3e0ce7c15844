/*
 * Exposes one shared object holding injected services and signals. Instance creates it with new on
 * first access, which fills none of the [Inject] properties. They stay null until an injector
 * processes this object, and the [PostConstruct] method then sets IsInjectedModel. Callers can
 * check that flag before touching any service.
 */
using calmefen;
using UnityEngine;
using Alsanor.Foundation.Json;
using Pitaya.Services;

namespace Alsanor.Hex4
{
    public class ModelInstance : object
	{
        /// <summary>
        /// Created lazily on the first read of Instance and reused after that.
        /// </summary>
        static private ModelInstance _instance = null;
        static public ModelInstance Instance
        {
            get {
                if (_instance == null) {
                	_instance = new ModelInstance ();
                }
                return _instance;
            }
        }
        /// <summary>
        /// False until PostInject runs; true means the injector has set the properties below.
        /// </summary>
        public bool IsInjectedModel = false;
        public ModelInstance()
        {
        }
        #region services
        [Inject]
        public IUser user {get; set;}
        [Inject]
        public IThemeLevelList themeLevelList { get; set; }
        [Inject]
        public ILevelList levelListService { get; set; }
        [Inject]
        public IPitayaService pitayaService { get; set; }
        [Inject]
        public CurrentLevelIndexChangedSignal currentLevelIndexChanged { get; set; }
        [Inject]
        public ManagedViewEventSignal managedViewEvent { get; set; }
        [Inject]
        public ICommonConfirm commonConfirmContext { get; set; }
        [Inject]
        public ILocalizationService localizationService { get; set; }
        [Inject]
        public IAudioService audioService { get; set; }
        [Inject]
        public SaveUserSignal saveUser { get; set; }
        [Inject]
        public IActivityConfig activityConfigService { get; set; }
        [Inject]
        public IUIState uiState { get; set; }
        [Inject]
        public ISettings settings { get; set; }
        [Inject]
        public IItemConfig itemConfig { get; set; }
        [Inject]
        public IAdConfigDic adConfigDic { get; set; }
        [Inject]
        public IshopConfig shopConfig { get; set; }
        [Inject]
        public ITaskItemConfig taskItemConfig { get; set; }
        [Inject]
        public ITaskConfig taskConfig { get; set; }
        [Inject]
        public ICustomLevelDic customLevelDic { get; set; }
        [Inject]
        public ILocalMailDic localMailDic { get; set; }
        [Inject]
        public IAchievementConfig achievementConfig { get; set; }
        [Inject]
        public IHelpConfig helpConfig { get; set; }
        [Inject]
        public IContinousLoginBonusConfig continousLoginBonusConfig { get; set; }
        [Inject]
        public IConfigService configService { get; set; }
        [Inject]
        public RefreshFromConfigSignal refreshFromConfigSignal { get; set; }
        #endregion
        /// <summary>
        /// Run by the injector after it sets the [Inject] properties.
        /// </summary>
        [PostConstruct]
        public void PostInject()
        {
            IsInjectedModel = true;
        }
    }
}
