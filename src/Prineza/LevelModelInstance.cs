/*
 * Exposes one shared object whose injected properties give access to level models and helpers,
 * such as the board, objectives, round, stats and entity cache. Instance creates the object on
 * first access. IsValid is true only from a call to OnInjected until the next OnUnInjected. The
 * properties hold null until something sets them.
 */
using Alsanor.Hex4;

namespace Prineza
{
    public class LevelModelInstance
    {
        public LevelModelInstance()
        {
        }

        private static LevelModelInstance _instance = null;
        public static LevelModelInstance Instance
        {
            get
            {
                if (_instance == null)
                {
                    // The object is created on the first access, and every later call returns this
                    // same object.
                    _instance = new LevelModelInstance();
                }

                return _instance;
            }
        }

        private bool _isValid = false;
        /// <summary>
        /// Only sets the flag; it assigns none of the injected properties.
        /// </summary>
        public void OnInjected()
        {
            _isValid = true;
        }
        public void OnUnInjected()
        {
            _isValid = false;
        }

        public bool IsValid
        {
            get
            {
                return _isValid;
            }
        }

        #region Inject

        [Inject]
        public IObjectives objectives { get; set; }

        [Inject]
        public IRound round { get; set; }

        [Inject]
        public IRoundStats roundStats { get; set; }

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public RemoveAndScoreItemHelper removeAndScoreItem { get; set; }

        [Inject]
        public IEntityCache entityCache { get; set; }

        [Inject]
        public IItemFactory itemFactory { get; set; }

        [Inject]
        public IUIState uiState { get; set; }

        [Inject]
        public CheckSwappingHelper checkSwapping { get; set; }

        [Inject]
        public HandleRefillingHelper handleRefilling { get; set; }

        #endregion

    }
}
