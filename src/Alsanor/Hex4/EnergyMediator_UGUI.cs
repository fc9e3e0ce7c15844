/*
 * Regenerates energy over time and counts down unlimited-energy time. Each StartGameArg starts two
 * coroutines on the calmefen action delegate. EnergyCountDown runs every second: it ticks down
 * unlimited time, adds energy when a recovery period has passed, and raises RefreshEnergyArg with
 * the time remaining. SaveEngeryData runs every minute to catch energy up from the elapsed time
 * and dispatch a save. Both share the user's energy, upperEnergyRecoveryTime, unlimitEnergyTime
 * and unlimitRecoverTime, measured in GetCurDateTimeToStamp units. DateChangeSaveArg and OnRemove
 * also dispatch a save.
 */
using calmefen.Base;
using System.Collections;
using UnityEngine;

namespace Alsanor.Hex4 {
	public class EnergyMediator_UGUI : IMediator_UGUI {
        [Inject]
        public ISettings settings { set; get; }
        [Inject]
        public SaveUserSignal saveSingle { set; get; }
        [Inject]
        public IUser user { set; get; }

        /// <summary>
        /// Created once and reused, so every tick raises the same object with its time field
        /// overwritten.
        /// </summary>
        private GameDataEventArgs.RefreshEnergyArg refreshEnergyArg;

        private int lastTime = 0;
        private int time = 0;
		public void OnRegister() {
            if (refreshEnergyArg == null) {
                refreshEnergyArg = new GameDataEventArgs.RefreshEnergyArg();
            }

			EventManagerExtensionsClass.AddEvent<UIEventArgs.StartGameArg>(this, EngeryAutoRecovery, false);
			EventManagerExtensionsClass.AddEvent<GameDataEventArgs.DateChangeSaveArg>(this, SaveChangeEngery, false);
		}

		void SaveChangeEngery(System.Object sender, BaseEventArg arg) {
			saveSingle.Dispatch(false);
		}

        void EngeryAutoRecovery(System.Object sender, calmefen.Base.BaseEventArg arg) {
            calmefen.ActionS.GetActionDelegate().StartCoroutine(SaveEngeryData());
            calmefen.ActionS.GetActionDelegate().StartCoroutine(EnergyCountDown());
        }

        public void OnRemove() {
            //存储时间 以免时间记录丢失
            saveSingle.Dispatch(false);
            EventManagerExtensionsClass.RemoveAllEvent(this);
        }

        IEnumerator EnergyCountDown() {
            while (true) {
                var curTime = GlobalUtility.GetCurDateTimeToStamp();
                // While energy is at max, the recovery anchor follows the current time, so the
                // countdown starts fresh once energy drops below max.
                if (user.energy >= settings.maxEnergy && curTime >= user.upperEnergyRecoveryTime) {
                    user.upperEnergyRecoveryTime = curTime;
                }
                if (user.unlimitEnergyTime > 0) {
                    // Subtracts the time elapsed since unlimitRecoverTime. For example, 300 left
                    // with the last tick at 1000 and now at 1010 leaves 290; zero or less is
                    // clamped to 0.
                    user.unlimitEnergyTime = user.unlimitEnergyTime - (curTime - user.unlimitRecoverTime);
                    user.unlimitRecoverTime = curTime;
                    refreshEnergyArg.time = user.unlimitEnergyTime;
                    if (refreshEnergyArg.time <= 0) {
                        user.unlimitEnergyTime = 0;
                        user.unlimitRecoverTime = curTime;
                    }
                } else {
                    // The time shown is the period minus elapsed time. With period 600, anchor
                    // 1000 and now 1700, delta is 700 and time is -100, clamped to 0. Energy then
                    // gains 700/600 = 1, capped at max, and the anchor becomes 1700 - 100 = 1600,
                    // so the extra 100 counts toward the next point.
                    int deltaTime = curTime - user.upperEnergyRecoveryTime;
                    refreshEnergyArg.time = settings.perEnergyRecoveryTime - deltaTime;
                    if (refreshEnergyArg.time <= 0) {
                        refreshEnergyArg.time = 0;
                        user.upperEnergyRecoveryTime = curTime;
                        if (user.energy < settings.maxEnergy) {
                            user.energy = (user.energy + (deltaTime / settings.perEnergyRecoveryTime));
                            if(user.energy >= settings.maxEnergy) {
                                user.energy = settings.maxEnergy;
                            }
                            user.upperEnergyRecoveryTime = curTime - (deltaTime % settings.perEnergyRecoveryTime);
                            saveSingle.Dispatch(true);
                        }
                    }
                }

                // Raised on every tick, even when the remaining time has not changed.
                EventManagerExtensionsClass.InvokeEvent(this, refreshEnergyArg);
                yield return new WaitForSeconds(1.0f);
            }
        }

        /// <summary>
        /// 时间差计算  1分钟保存一次
        /// </summary>
        /// <returns></returns>
        IEnumerator SaveEngeryData() {
            while (true) {
                var currentTime = GlobalUtility.GetCurDateTimeToStamp();
                // An unset anchor of zero or less is set to now, so the first interval is not
                // measured from zero.
                if (user.upperEnergyRecoveryTime <= 0) {
                    user.upperEnergyRecoveryTime = currentTime;
                }
                var intervalTime = currentTime - user.upperEnergyRecoveryTime;

                if (user.unlimitEnergyTime > 0) {
                    // During unlimited time, energy is raised to at least the max taken from
                    // ModelInstance settings.
                    user.energy = System.Math.Max(user.energy, ModelInstance.Instance.settings.maxEnergy);
                } else if (user.energy < settings.maxEnergy) {
                    // Adds whole elapsed periods and keeps the remainder in the anchor, with the
                    // same arithmetic as the per-second countdown.
                    if (intervalTime >= settings.perEnergyRecoveryTime) {
                        user.energy = (user.energy + (intervalTime / settings.perEnergyRecoveryTime));
                        if(user.energy >= settings.maxEnergy) {
                            user.energy = settings.maxEnergy;
                        }
                        user.upperEnergyRecoveryTime = currentTime - (intervalTime % settings.perEnergyRecoveryTime);
                    }
                } else {
                    //fix bug energy返回时间溢出问题
                    if (intervalTime >= 0) {
                        user.upperEnergyRecoveryTime = currentTime;
                    }
                }
                // A save is dispatched on every pass, whether or not anything changed.
                saveSingle.Dispatch(true);
                yield return new WaitForSeconds(60.0f);
            }
        }
	}
}
