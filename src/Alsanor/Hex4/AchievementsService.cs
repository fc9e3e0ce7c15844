/*
 * Tracks game achievements in a small file-backed store and reports them through Unity's Social
 * API. Awake creates and loads the store before anything else touches it. Unlock records an id as
 * pending (false), saves, then asks Social.ReportProgress for 100 percent and stores the reported
 * success. UnlockAllPreviousAchievements goes through every id still marked false, five seconds
 * apart, and is started by name from the login-status handler through IfLoggedIn. Writes to the
 * dictionary are made under _persistentDataLock, and the same store also keeps an ad spin counter.
 */
using Alsanor.ThreadSafe;
using UnityEngine;
using System;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Alsanor.Utils;
using System.IO;

namespace Alsanor.Hex4
{
    public class AchievementsService : MonoBehaviour, IAchievementsService
    {
        private const string PERSISTENT_DATA_FILENAME = "achievementsPersistentData";
        /// <summary>
        /// Seconds UnlockAllPreviousAchievements waits after each retried unlock, so 3 pending ids
        /// span about 15 seconds.
        /// </summary>
        private const float DELAY_BETWEEN_UNLOCKS = 5f;

        /// <summary>
        /// Null until Awake runs; Unlock dereferences it without a check, so Unlock must not be
        /// called before Awake.
        /// </summary>
        private PersistentData<Data> _persistentData;
        private readonly object _persistentDataLock = new object();

        public int amountAdSpins
        {
            get
            {
                // Returns -1 as a marker when the store has not been created yet.
                return _persistentData != null ? _persistentData.data.amountAdSpins : -1;
            }
            set
            {
                // Assigning adds to the stored count rather than replacing it: amountAdSpins = 2
                // on a count of 3 leaves 5. The change is not written to the file here.
                if (_persistentData != null)
                {
                    _persistentData.data.amountAdSpins += value;
                }
            }
        }

        void Awake()
        {
            InitPersistentData();
        }

        private void InitPersistentData()
        {
            Unity3D.Init();
            var path = Path.Combine(Unity3D.Paths.PersistentDataPath, PERSISTENT_DATA_FILENAME);
            lock (_persistentDataLock)
            {
                // The store is created and loaded inside the lock so no other locked reader sees
                // it half initialised.
                _persistentData = new PersistentData<Data>(path);
                _persistentData.Load();
            }
        }


        private void OnEnable()
        {
			InitSocialIdService ();
        }

		private void InitSocialIdService()
		{
			return;
		}

        public void Unlock(string id)
        {
            // Ids already stored as true are skipped; a missing id or one stored as false is
            // reported again.
            if (!_persistentData.data.unlockedAchievements.ContainsKey(id) || !_persistentData.data.unlockedAchievements[id])
            {
                Log.InfoFormat("ACHIEVEMENTS SERVICE : ADDING ACHIEVEMENT {0}", id);

                lock (_persistentDataLock)
                {
                    // Storing false and saving before the report means an id whose report fails or
                    // never finishes stays pending on disk, which is what
                    // UnlockAllPreviousAchievements later retries.
                    _persistentData.data.unlockedAchievements[id] = false;
                    _persistentData.Write();
                }

                Action<bool> onFinish = (bool success) =>
                {
                    Log.InfoFormat("ACHIEVEMENTS SERVICE : ACHIEVEMENT {0} UNLOCK {1}", id, success ? "SUCCESS" : "FAILED");
                    lock (_persistentDataLock)
                    {
                        // The callback overwrites the pending flag with the result, so a failed
                        // report leaves false and a success makes later Unlock calls for this id
                        // do nothing.
                        _persistentData.data.unlockedAchievements[id] = success;
                        _persistentData.Write();
                    }
                };

                IfLoggedIn(() =>
                    {
                        UnityEngine.Social.ReportProgress(id, 100.0, onFinish);
                    });
            }
        }

        private void IfLoggedIn(Action callback)
        {
        }

        private void OnSocialIDLoginStatusChanged(bool loginState)
        {
            IfLoggedIn(() =>
            {
                // StartCoroutine takes the method name as a string, so renaming
                // UnlockAllPreviousAchievements breaks this call without a compile error.
                StartCoroutine("UnlockAllPreviousAchievements");
            });
        }

        System.Collections.IEnumerator UnlockAllPreviousAchievements()
        {
            Log.InfoFormat("ACHIEVEMENTS SERVICE : UNLOCKING ALL PREVIOUS ACHIEVEMENTS");
            Dictionary<string, bool> achievements;
            lock (_persistentDataLock)
            {
                // Iterates a copy made under the lock, because Unlock and its callbacks write into
                // the original dictionary while the loop runs, which could invalidate an
                // enumerator over it.
                achievements = new Dictionary<string, bool>(_persistentData.data.unlockedAchievements);
            }

            foreach (KeyValuePair<string, bool> achievement in achievements)
            {
                if (!achievement.Value)
                {
                    Unlock(achievement.Key);
                    yield return new WaitForSeconds(DELAY_BETWEEN_UNLOCKS);
                }
            }
        }

        private class Data
        {
            /// <summary>
            /// Starting with an empty dictionary gives a fresh store a non-null map for Unlock and
            /// the retry loop.
            /// </summary>
            public Data()
            {
                unlockedAchievements = new Dictionary<string, bool>();
            }

            public Dictionary<string, bool> unlockedAchievements { get; set; }
            public int amountAdSpins { get; set; }
        }
    }
}
