/*
 * Credits rewards to the user while registered. Coin and gem rewards go straight to HandleCoin or
 * HandleCurrency, and every other type goes through Grant, which changes energy, props, avatars,
 * head icons or unlimited-energy time. Every handled event ends in Saved, which dispatches the
 * save signal and raises a currency refresh event.
 */
using calmefen.Base;

namespace Alsanor.Hex4
{
	/// <summary>
	/// Grants rewards: RewardHandleArg carries a configured reward (mail, achievement, login bonus,
	/// event level), BaseRewardHandleArg a shop purchase or a level's coins. The param is the prop,
	/// avatar or head id, or for bought coins the gem price.
	/// </summary>
	public class RewardMediator_UGUI : IMediator_UGUI
	{
		[Inject]
		public IUser user { get; set; }

		[Inject]
		public ISettings settings { get; set; }

		[Inject]
		public SaveUserSignal saveUser { get; set; }

		public void OnRegister()
		{
			// Both handlers stay subscribed until OnRemove, whose RemoveAllEvent drops them
			// together.
			this.AddEvent<GameDataEventArgs.RewardHandleArg>(OnRewardHandle);
			this.AddEvent<GameDataEventArgs.BaseRewardHandleArg>(OnBaseRewardHandle);
		}

		public void OnRemove()
		{
			this.RemoveAllEvent();
		}

		void OnRewardHandle(object sender, BaseEventArg arg)
		{
			var e = arg as GameDataEventArgs.RewardHandleArg;
			RewardConfig.RewardInfo info = e.rewardInfo;
			if (info == null)
			{
				calmefen.Log.Error("RewardMediator_UGUI OnRewardHandle error: no reward info");
				return;
			}
			string eventId = info.rewardID.ToString();
			switch (info.rewardType)
			{
				case RewardConfig.RewardType.Coin:
					user.HandleCoin(0, info.amount, 0, eventId, info.description, info.amount);
					break;
				case RewardConfig.RewardType.Diamond:
					user.HandleCurrency(info.amount, false, eventId, info.description, info.amount);
					break;
				default:
					// Configured rewards always pass true, so their energy may go above
					// settings.maxEnergy.
					Grant(info.rewardType, info.amount, info.param, true);
					break;
			}
			// The callback runs only after the save signal and the refresh event have gone out.
			Saved();
			if (e.callBack != null)
			{
				e.callBack();
			}
		}

		void OnBaseRewardHandle(object sender, BaseEventArg arg)
		{
			var e = arg as GameDataEventArgs.BaseRewardHandleArg;
			switch (e.rewardType)
			{
				case RewardConfig.RewardType.Coin:
					// Coins bought with gems carry the gem price, which is paid here.
					int price = e.isFreeBuy ? 0 : e.param.ToInt();
					// A free buy or a param of 0 pays nothing; with param "50", 50 gems are taken
					// and HandleCoin then gets 50 as its first argument.
					if (price > 0)
					{
						user.HandleCurrency(-price, false, e.itemName, e.itemName, e.rewardCount);
					}
					user.HandleCoin(price, e.rewardCount, e.freeCount, e.itemName, e.itemName, e.rewardCount);
					break;
				case RewardConfig.RewardType.Diamond:
					// The second argument is true only for paid buys; freeCount gems are added on
					// their own with false.
					user.HandleCurrency(e.rewardCount, !e.isFreeBuy, e.itemName, e.itemName, e.rewardCount);
					if (e.freeCount > 0)
					{
						user.HandleCurrency(e.freeCount, false, e.itemName, e.itemName, e.freeCount);
					}
					break;
				default:
					// Bought and free counts are granted together: 3 bought plus 1 free grants 4.
					Grant(e.rewardType, e.rewardCount + e.freeCount, e.param, e.allowedOverEnergyLimit);
					break;
			}
			Saved();
		}

		void Grant(RewardConfig.RewardType type, int count, string param, bool allowedOverEnergyLimit)
		{
			switch (type)
			{
				case RewardConfig.RewardType.Energy:
				case RewardConfig.RewardType.FriendHeart:
				case RewardConfig.RewardType.ADHeart:
					user.energy += count;
					// Energy 4 plus 3 with maxEnergy 5 ends at 5, unless the limit may be
					// exceeded.
					if (!allowedOverEnergyLimit && user.energy > settings.maxEnergy)
					{
						user.energy = settings.maxEnergy;
					}
					break;
				case RewardConfig.RewardType.Props:
					user.AddItemNum(param.ToInt(0, true), count);
					break;
				case RewardConfig.RewardType.AVATAR:
					user.AddAvatarItem(param.ToInt(0, true));
					// The achievement refresh carries the avatar count after the new avatar is
					// added.
					this.InvokeEvent(new GameDataEventArgs.AchievementDataRefresh(Achievement.Achievement_Type.Achievement_Type_Avatar,
						user.GetAvatarList().Count, true));
					break;
				case RewardConfig.RewardType.HeadIcon:
					user.AddGiftHead(param.ToInt(0, true));
					break;
				case RewardConfig.RewardType.AddEnergyLimit:
					// Unlimited energy counts down from now when none was running.
					if (user.unlimitEnergyTime <= 0)
					{
						user.unlimitRecoverTime = GlobalUtility.GetCurDateTimeToStamp();
					}
					// The count adds to any time still left, in the units of unlimitEnergyTime.
					user.unlimitEnergyTime += count;
					break;
				default:
					calmefen.Log.Error("RewardMediator_UGUI Grant error: unsupported reward type=" + type);
					break;
			}
		}

		void Saved()
		{
			saveUser.Dispatch(false);
			this.InvokeEvent(new GameDataEventArgs.CurrencyCoinEnergyArg());
		}
	}
}
