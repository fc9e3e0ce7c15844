/*
 * Models a companion's skill charge. Charge only raises events: with an item and a state other
 * than Disable it requests a charge animation, and with no item and a nonzero amount it raises
 * ChargeSkillAnimationEnd at once. The charge itself is applied in
 * ChargeSkillAnimationEndCallBack, which PostReset subscribes. That callback clamps the charge to
 * requiredCharge, switches to Ready when full, adds to totalCharge, and publishes the result
 * through the shared energy storage argument. Reset clears only the charge and state, leaving the
 * subscription and other settings as they are.
 */
using System;
using Alsanor.Utils;
using Entitas;
using calmefen.Base;

namespace Alsanor.Hex4
{
	public class Companion : ICompanion
	{
		private CompanionState _state;

		public Companion()
		{
			descriptionLocalizationKey = string.Empty;
			runningLocalizationKey = new LocalizationService.LocalizationKey(string.Empty);
		}

		/// <summary>
		/// A float divided by an int gives a float ratio; a charge of 3 with requiredCharge 4 gives
		/// 0.75.
		/// </summary>
		public float chargeLevel { get { return _currentCharge / requiredCharge; } }

		public ColorId currentColor { get; set; } 

		public int requiredCharge { get; set; }
		public float totalCharge { get; private set; }

		public CompanionState state { get { return _state; }  set { _state = value; } }

		public string descriptionLocalizationKey { get; set; }

		public LocalizationService.LocalizationKey runningLocalizationKey { get; set; }
		public bool isCancelable { get; set; }

		public int movesAmount { get; set; }
		public int remainingMoves { get; set; }

		public CompanionInputType inputType { get; set; }

		public float currentCharge
		{
			get{ return _currentCharge; }
			set
			{
				_currentCharge = value;
			}
		}
		private float _currentCharge { get; set; }
		public Entity item { get; set; }

		public string currentState { get; set; }

		[Inject]
		public IPassiveSkillDataPerRound passiveSkillData { get; set; }

		[PostConstruct]
		public void PostReset()
		{
			EventManagerExtensionsClass.AddEvent<GamingEventArgs.ChargeSkillAnimationEnd>(this, ChargeSkillAnimationEndCallBack);

			descriptionLocalizationKey = string.Empty;
			runningLocalizationKey	= new LocalizationService.LocalizationKey(string.Empty);
			requiredCharge			= 1;
			totalCharge 			= 0;
			isCancelable			= false;
			movesAmount				= 0;
			remainingMoves			= 1;
			inputType				= CompanionInputType.Swap;
			_currentCharge			= 0;
			currentState			= null;
			state					= CompanionState.None;
		}

		public void Charge( float amount, Entity item = null )
		{
			// The two branches never run together, because the first needs an item and the second
			// needs none.
			if (item != null && state != CompanionState.Disable)
			{
				EventManagerExtensionsClass.InvokeEvent(this, new GamingEventArgs.PlayChargeSkillAnimation(){amount = amount, item = item});
			}
			if (amount!=0 && item == null)
			{
				EventManagerExtensionsClass.InvokeEvent(this, new GamingEventArgs.ChargeSkillAnimationEnd(){amount = amount});
			}
		}

		private void ChargeSkillAnimationEndCallBack(object sender, BaseEventArg arg)
		{
			GamingEventArgs.ChargeSkillAnimationEnd eventArgs = arg as GamingEventArgs.ChargeSkillAnimationEnd;
			float amount = eventArgs.amount;
			if( ShouldCharge() )
			{
				passiveSkillData.AddCharge(this, amount);

				// The charge never exceeds requiredCharge. With a charge of 3, a requiredCharge of
				// 4 and an amount of 2, the result is 4, the full sound plays and the state
				// becomes Ready.
				_currentCharge = System.Math.Min( _currentCharge + amount, requiredCharge );
				if ( _currentCharge >= requiredCharge )
				{
					ModelInstance.Instance.audioService.Play( AudioId.SkillFull, 0.26f, true );
					state = CompanionState.Ready;
					// The avatar switches to a looping skill animation unless currentState already
					// holds that other value.
					if (currentState != "aseru")
					{
						currentState = "skill";
						var avatarAnimationArg = new GamingEventArgs.UpdateAvatarAnimationEventArg()
						{
							animationName = "skill",
							isLoop = true,
						};
						EventManagerExtensionsClass.InvokeEvent(this, avatarAnimationArg);
					}
				}
			}
			// This check runs after a possible switch to Ready, so the amount that fills the bar
			// is counted. Once the state is Ready, further amounts still add to totalCharge even
			// though the charge itself no longer changes.
			if( state == CompanionState.Charging || state == CompanionState.Ready )
			{
				totalCharge += amount;

			}
			// A single cached argument object is filled in and sent again on every call, so its
			// fields reflect only the latest charge.
			GamingEventArgs.EnergyStorageArg energyStorageArg = GameMediator_UGUI.Instance.energyStorageArgCach;
			energyStorageArg.currentState = this.state;
			energyStorageArg.percent = this.chargeLevel;
			energyStorageArg.curStorage = this._currentCharge;
			energyStorageArg.maxStorage = this.requiredCharge;
			EventManagerExtensionsClass.InvokeEvent(GameMediator_UGUI.Instance, energyStorageArg);
		}

		public bool ShouldCharge()
		{
			// Charging stops once the state is Ready or Disable, or once the charge has reached
			// requiredCharge.
			return state != CompanionState.Ready && state != CompanionState.Disable && _currentCharge < requiredCharge;
		}

		public void Reset()
		{
			_currentCharge = 0;
			state = CompanionState.None;
		}
		public int skillID { get; set; }
	}
}
