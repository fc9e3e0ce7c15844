/*
 * Handles three kinds of purchase: props bought for a level, props used up in a level, and shop
 * goods. It reacts to events that OnRegister subscribes and OnRemove drops. For a prop purchase,
 * BuyProp checks the price with BuyStartLevelProp or BuyLevlProp, depending on the prop type, both
 * of which use IsCanBuy. It then adds the items, deducts the gem or coin price, raises refresh
 * events and saves the user. A shop purchase begins with ShopBuyGoodsStartArg: RMB goods go to the
 * IAP service, and other goods raise ShopBuyGoodsArg at once, which BuyShopGoodsCallBack checks
 * and passes to HandleBuyGoods to charge and grant. Balances and item counts are read from and
 * written to ModelInstance.Instance.user.
 */
using calmefen.Base;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4 {
	public class BuyUsePropMediator_UGUI : IMediator_UGUI {
        /// <summary>
        /// Dispatched with false after a successful prop purchase in BuyProp.
        /// </summary>
        [Inject]
        public SaveUserSignal saveUser { set; get; }

        [Inject]
        public ISettings settings { set; get; }

        /// <summary>
        /// Reads the level list service's current index on every access instead of caching it.
        /// </summary>
        public int Level {
            get {
                return ModelInstance.Instance.levelListService.currentLevelIndex;
            }
        }
		/// <summary>
		/// All four handlers are registered against this instance, which is the key OnRemove passes
		/// to RemoveAllEvent.
		/// </summary>
		public void OnRegister() {
            EventManagerExtensionsClass.AddEvent<GameDataEventArgs.LevelBuyPropArg>(this, BuyProp, false);
            EventManagerExtensionsClass.AddEvent<GamingEventArgs.InnerLevelCompleteUsePropArg>(this, InnerLevelUsePro, false);
            EventManagerExtensionsClass.AddEvent<GameDataEventArgs.ShopBuyGoodsStartArg>(this, BuyShopGoodsStartCallBack, false);
            EventManagerExtensionsClass.AddEvent<GameDataEventArgs.ShopBuyGoodsArg>(this, BuyShopGoodsCallBack, false);
		}

		public void OnRemove() {
            EventManagerExtensionsClass.RemoveAllEvent(this);
		}

        /// <summary>
        /// The item's prop type picks the check: PreStart uses BuyStartLevelProp and GameInner uses
        /// BuyLevlProp. Any other type logs an error and leaves _isSuccess false, so nothing is
        /// added, charged or saved.
        /// </summary>
        private void BuyProp(object sender, BaseEventArg arg) {
            GameDataEventArgs.LevelBuyPropArg gameMainArg = (GameDataEventArgs.LevelBuyPropArg)arg;
            bool _isSuccess = false;
            var itemInfo = ModelInstance.Instance.itemConfig.GetItemByID(gameMainArg.propConfId);
            switch (itemInfo.propType) {
                case PropType.PreStart:
                    _isSuccess = BuyStartLevelProp(gameMainArg.propConfId, gameMainArg.propNum);
                    break;
                case PropType.GameInner:
                    _isSuccess = BuyLevlProp(gameMainArg.propConfId, gameMainArg.propNum);
                    break;
                default:
                    calmefen.Log.Error("BuyProp error: unsupport type=" + itemInfo.propType);
                    break;
            }
            // The items are added before the price is taken, and the refresh event raised matches
            // the prop type.
            if(_isSuccess) {
                ModelInstance.Instance.user.AddItemNum(gameMainArg.propConfId, gameMainArg.propNum);
                switch(itemInfo.propType) {
                    case PropType.PreStart:
                        EventManagerExtensionsClass.InvokeEvent(this, new GamingEventArgs.RefshPropArg());
                        break;
                    case PropType.GameInner:
                        EventManagerExtensionsClass.InvokeEvent(this, new GamingEventArgs.RefshInnerPropArg());
                        break;
                    default:
                        break;
                }

                // Gem prices go through HandleCurrency and coin prices through HandleCoin, both
                // with the negated price; any other cost type is not charged here.
                if (itemInfo.costtype == CostType.Gem) {
                    ModelInstance.Instance.user.HandleCurrency(-itemInfo.price, false, "prop" + gameMainArg.propConfId, "prop" + gameMainArg.propConfId, itemInfo.amount);
                } else if (itemInfo.costtype == CostType.Coin) {
                    ModelInstance.Instance.user.HandleCoin(0, -itemInfo.price, 0, "prop" + gameMainArg.propConfId, string.Empty, 0L);
                }
                // After charging, the currency display event fires and the user save is
                // dispatched.
                EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.CurrencyCoinEnergyArg());
                saveUser.Dispatch(false);
            } else {
                // When the balance was short, IsCanBuy has already opened the not-enough view
                // before this log.
                calmefen.Log.Error("购买失败:" + gameMainArg.propConfId);
            }
        }
        /// <summary>
        /// 内部游戏，完成后使用的道具
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arg"></param>
        private void InnerLevelUsePro(object sender, BaseEventArg arg) {
            // Only a successful completion consumes one unit of the prop; prop id 5 also sends an
            // AppsFlyer event before the inner-prop refresh.
            GamingEventArgs.InnerLevelCompleteUsePropArg usePropArg = (GamingEventArgs.InnerLevelCompleteUsePropArg)arg;
            if (usePropArg.isSuccess) {
                ModelInstance.Instance.user.SubItemNum(usePropArg.propId, 1);
                if(usePropArg.propId == 5) {
                    AppsFlyerTrackEvent();
                }
                EventManagerExtensionsClass.InvokeEvent(this, new GamingEventArgs.RefshInnerPropArg());
            }
        }
        /// <summary>
        /// The AppsFlyer event is sent with an empty parameter dictionary.
        /// </summary>
        private void AppsFlyerTrackEvent() {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            AppsFlyer.trackRichEvent ("af_buy_clip", dic);
        }

        /// <summary>
        /// Buys the shop goods.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="arg">Argument.</param>
        private void BuyShopGoodsStartCallBack(System.Object sender, BaseEventArg arg)
        {
            GameDataEventArgs.ShopBuyGoodsStartArg startArg = arg as GameDataEventArgs.ShopBuyGoodsStartArg;
            // RMB goods hand their Google Play product id to the IAP service, and this method
            // raises nothing else for them. Goods with any other cost type are wrapped in
            // ShopBuyGoodsArg and raised at once, which this mediator's own BuyShopGoodsCallBack
            // receives.
            if (startArg.shopItemInfo.cost_type == CostType.RMB)
            {
                string googlePlayProductId = string.Empty;
                googlePlayProductId = startArg.shopItemInfo.google_play_product_id;
                Prineza.IAPService.Instance.PurchaseProduct(googlePlayProductId);
            }
            else
            {
                GameDataEventArgs.ShopBuyGoodsArg endArg = new GameDataEventArgs.ShopBuyGoodsArg();
                endArg.shopItemInfo = startArg.shopItemInfo;
                EventManagerExtensionsClass.InvokeEvent(this, endArg);
            }
        }
        private void BuyShopGoodsCallBack(System.Object sender, BaseEventArg arg)
        {
            // Affordability is checked for a single unit. On success HandleBuyGoods charges and
            // grants the goods, then a buy_item log carrying the item id goes to pitayaService.
            // Heart-shop goods also send an AppsFlyer event.
            IUser pplayer = ModelInstance.Instance.user;
			GameDataEventArgs.ShopBuyGoodsArg itemArg = (GameDataEventArgs.ShopBuyGoodsArg)arg;
            IshopItem info = itemArg.shopItemInfo;
            bool isSuccess = IsCanBuy(info.cost, info.cost_type, 1);
            if (isSuccess)
            {
                HandleBuyGoods(info);
                var shopBtnItemEvent = new List<object>();
                shopBtnItemEvent.Add(info.id);
                ModelInstance.Instance.pitayaService.SendLogInfo("buy_item", shopBtnItemEvent, null, false);

                if (info.shop_type == ShopType.Heart)
                {
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    AppsFlyer.trackRichEvent ("af_buy_energy", dic);
                }
            }
            else
            {
				calmefen.Log.Info("商店商品 购买失败:" + info.id);
            }
            // The end event is raised only when HasEventID reports a listener for it, and it
            // carries the result whether the purchase succeeded or not.
            if(calmefen.Base.EventManager.HasEventID<GameDataEventArgs.ShopBuyGoodsEndArg>()) {
                EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.ShopBuyGoodsEndArg { succeeded = isSuccess});
            }
        }
        private void HandleBuyGoods(IshopItem itemInfo)
        {
            var user = ModelInstance.Instance.user;
            try {
                // For RMB goods, shop ids 1 to 6 map to a name string, and any other id keeps the
                // first name. The name goes to PitayaData.Token. An exception there only logs a
                // warning, so charging and granting still go ahead.
                if(itemInfo.cost_type == CostType.RMB)
                {
                    string itemName = "tp_p0001";
                    switch(itemInfo.id)
                    {
                        case 1:
                            itemName = "tp_p0001";
                            break;
                        case 2:
                            itemName = "tp_p0003";
                            break;
                        case 3:
                            itemName = "tp_p0004";
                            break;
                        case 4:
                            itemName = "tp_p0005";
                            break;
                        case 5:
                            itemName = "tp_p0006";
                            break;
                        case 6:
                            itemName = "tp_p00022";
                            break;
                    }
                    EvleRix.Data.PitayaData.Token(itemInfo.camount,true,
                                                      itemName,itemInfo.cost, false);
                }
            } catch (Exception e) {
                Log.Warning("Failed to Toke PitayaData: " + e.Message, "");
            }

            // Coin rewards bought with gems skip this charge step; every other combination is
            // charged by cost type, and RMB is not charged here.
            if(!(itemInfo.reward_type == RewardConfig.RewardType.Coin && itemInfo.cost_type == CostType.Gem)) {
                switch (itemInfo.cost_type) {
                    case CostType.Gem:
                        user.HandleCurrency(-itemInfo.cost, false, itemInfo.shop_type.ToString() + itemInfo.id, itemInfo.shop_type.ToString() + itemInfo.id, itemInfo.camount);
                        break;
                    case CostType.Coin:
                        user.HandleCoin(0, -itemInfo.cost, 0, itemInfo.shop_type.ToString() + itemInfo.id, string.Empty, 0L);
                        break;
                    case CostType.RMB:
                        break;
                    default:
                        calmefen.Log.Error("BuyUsePropMediator_UGUI HandleGoodsCost error: unsupport cost type=" + itemInfo.cost_type);
                        break;
                }
            }
            // Buying the configured first-diamond item in the gem shop clears isFirstBuy.
            if(itemInfo.shop_type == ShopType.Gem && itemInfo.id == GlobalConstants.FIRST_BUY_DIAMOND_SHOP_ITEM_ID) {
                ModelInstance.Instance.user.isFirstBuy = false;
            }
            // itemParam depends on the reward type. Props give the prop id found by the shop
            // item's name in the item config, and avatars give the avatar id. Head icons give the
            // number after the last underscore, and any other reward gives the cost as text. A
            // missing prop or avatar logs an error and leaves itemParam empty, yet the reward
            // event is still raised.
            string itemParam = string.Empty;
            if(itemInfo.reward_type == RewardConfig.RewardType.Props) {
                var prop = ModelInstance.Instance.itemConfig.GetItemByName(itemInfo.name);
                if (prop == null) {
                    calmefen.Log.Error(
                        "HandleBuyGoods error: not found prop by name=" + itemInfo.name +
                        ", please check item_config.json and shop_config.json has the same item name!"
                        );
                } else {
                    itemParam = prop.id.ToString();
                } 
            } else if(itemInfo.reward_type == RewardConfig.RewardType.AVATAR) {
                var avatar = AvatarConfig.Instance.GetAvatar(AvatarConfig.Instance.GetIDByName(itemInfo.name));
                if(avatar == null) {
                    calmefen.Log.Error(
                        "HandleBuyGoods error: not found avatar by name=" + itemInfo.name +
                        ", please check  shop_config.json has the right avatar name!"
                        );
                } else {
                    itemParam = avatar.id.ToString();
                } 
			} else if(itemInfo.reward_type == RewardConfig.RewardType.HeadIcon) {
                int iconIndex = -1;
                try {
                    // For a name such as head_icon_7 the split gives three parts, and the last
                    // one, "7", is converted to the index. Any exception is logged and rethrown,
                    // so no reward or currency event fires.
                    var arrs = itemInfo.name.Split('_');
                    iconIndex = arrs[arrs.Length - 1].ToInt(0, true);
                } catch(Exception) {
                    calmefen.Log.Error("HandleBuyGoods error: check shop_config : headIcon name should be as head_icon_x");
                    throw;
                }
                itemParam = iconIndex.ToString();
			} else {
                itemParam = itemInfo.cost.ToString();
            }
			// The reward count is camount, and the reward may exceed the energy limit. freeCount
			// takes event_extra when activityConfigService exists and DiamondExtraBuy is open, and
			// amount_extra otherwise.
			EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.BaseRewardHandleArg() {
				rewardType = itemInfo.reward_type,
                rewardCount = itemInfo.camount,
				allowedOverEnergyLimit = true,
				isFreeBuy = false,
                param = itemParam,
                itemName = itemInfo.shop_type.ToString() + itemInfo.id,
                freeCount = ModelInstance.Instance.activityConfigService != null && ModelInstance.Instance.activityConfigService.IsOpenedActivity(ActivityType.DiamondExtraBuy)?itemInfo.event_extra:itemInfo.amount_extra
            });
			// Raised after the reward event so the displayed currency reflects both charge and
			// grant.
			EventManagerExtensionsClass.InvokeEvent(this,new GameDataEventArgs.CurrencyCoinEnergyArg());
        }

        private bool BuyStartLevelProp(int propId_, int num_) {
            // Returns true only if the item exists and IsCanBuy passes; no balance changes here,
            // because BuyProp does the charging.
            var item = ModelInstance.Instance.itemConfig.GetItemByID(propId_);
            if (item != null && IsCanBuy(item.price, item.costtype, num_)) {
				return true;
			}
            return false;
        }
        
        private bool BuyLevlProp(int propId_, int num_) {
            // Uses the same check as BuyStartLevelProp. On success it also hides the map top view
            // and the prop buy view, and it raises BuyPropSuccess for GameInner items before
            // returning true.
            var item = ModelInstance.Instance.itemConfig.GetItemByID(propId_);
            if(item != null && IsCanBuy(item.price, item.costtype, num_, true)) {
                calmefen.UIManager.HideUI<MapScreenTopView_UGUI>(null);
                calmefen.UIManager.HideUI<GamePropBuyView_UGUI>(null);
				if(item.propType == PropType.GameInner) {
					var eventArg = new GameDataEventArgs.BuyPropSuccess {
						item = item
					};
					EventManagerExtensionsClass.InvokeEvent (this, eventArg);
				}
                return true;
            }
            return false;
        }

        private bool IsCanBuy(int cost_, CostType type_, int num = 1, bool isLevelIn_ = false) {
            // RMB always passes, because the real payment is not checked against any balance here.
            if(type_ == CostType.RMB) {
                return true;
            }

            // Gems are compared against currency, and every other cost type against coin. An equal
            // balance passes; for example, coin 80 against cost 80 returns true.
            int currOwnCost = type_ == CostType.Gem ? ModelInstance.Instance.user.currency : ModelInstance.Instance.user.coin;
            if(currOwnCost >= cost_) {
                return true;
            } else {
                // A short balance, such as coin 50 against cost 80, opens NotEnoughView with
                // NotEnoughCoin, or with NotEnoughMain for gems, and returns false.
                UIViewArgs.OpenNotEnoughViewArg args = new UIViewArgs.OpenNotEnoughViewArg();
                args.notEnoughType = type_ == CostType.Gem ? UIViewArgs.OpenNotEnoughViewArg.NotEnoughType.NotEnoughMain : UIViewArgs.OpenNotEnoughViewArg.NotEnoughType.NotEnoughCoin;
                calmefen.UIManager.OpenUI<NotEnoughView_UGUI>(args);

                return false;
            }
        }
	}
}
