using calmefen;
using UnityEngine;
using UnityEngine.UI;

namespace Hex4Example
{
    public static partial class Prefabs
    {
        /// <summary>
        /// Prefabs of the shop, energy and ads.
        /// </summary>
        static void RegisterShop()
        {
            Engine.RegisterPrefab("Prefabs/UI/UGUI/GameShopView_UGUI", BuildShopView);
            Engine.RegisterPrefab("Prefabs/UI/UGUI/PopupMessageView_UGUI", BuildPopupMessageView);
        }

        /// <summary>
        /// The shop: one list per tab, each cloning a row that carries the tab's item script.
        /// </summary>
        static void BuildShopView(GameObject root)
        {
            GameShopView_UGUI view = root.AddComponent<GameShopView_UGUI>();
            view.content = Child(root, "content", typeof(RectTransform));

            view.salesList = Child(view.content, "salesList", typeof(RectTransform), typeof(SalesListView)).GetComponent<SalesListView>();
            view.salesList.listView = ShopList(view.salesList.gameObject);
            SalesItem sales = view.salesList.listView.itemModel.AddComponent<SalesItem>();
            sales.panelDiamondCost = PricePanel(sales.gameObject, "panelDiamondCost");
            sales.panelCoinCost = PricePanel(sales.gameObject, "panelCoinCost");
            sales.panelCashCost = PricePanel(sales.gameObject, "panelCashCost");

            view.gemList = Child(view.content, "gemList", typeof(RectTransform), typeof(GemListView)).GetComponent<GemListView>();
            view.gemList.ListView = ShopList(view.gemList.gameObject);
            GemItem gem = view.gemList.ListView.itemModel.AddComponent<GemItem>();
            gem.textTopActivity = Child(gem.gameObject, "textTopActivity", typeof(RectTransform), typeof(Text), typeof(TextSpacing)).GetComponent<Text>();

            view.coinList = Child(view.content, "coinList", typeof(RectTransform), typeof(CoinListView)).GetComponent<CoinListView>();
            view.coinList.shopView = view;
            view.coinList.ListView = ShopList(view.coinList.gameObject);
            view.coinList.ListView.itemModel.AddComponent<CoinItem>();

            view.heartList = Child(view.content, "heartList", typeof(RectTransform), typeof(HeartListView)).GetComponent<HeartListView>();
            view.heartList.shopView = view;
            view.heartList.ListView = ShopList(view.heartList.gameObject);
            HeartItem heart = view.heartList.ListView.itemModel.AddComponent<HeartItem>();
            // The buy button shows the price next to the gem icon; on the ad row it is the ad
            // button.
            heart.buyBtn = AdButton(heart.gameObject, "buyBtn");
            heart.coin = Child(heart.buyBtn, "coin", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
            Child(heart.buyBtn, "gemIcon", typeof(RectTransform), typeof(Image));
        }

        /// <summary>
        /// A scroll list whose item model is the first row of its content.
        /// </summary>
        static ListView ShopList(GameObject parent)
        {
            GameObject list = Child(parent, "listView", typeof(RectTransform));
            ListView listView = list.AddComponent<ListView>();
            GameObject content = Child(list, "content", typeof(RectTransform));
            list.GetComponent<ScrollRectEx>().content = content.GetComponent<RectTransform>();
            listView.itemModel = Child(content, "item", typeof(RectTransform), typeof(Image));
            return listView;
        }

        /// <summary>
        /// A price panel; the crossed-out price has its own group, hidden when nothing is off.
        /// </summary>
        static SalesItem.PanelPriceItem PricePanel(GameObject row, string name)
        {
            SalesItem.PanelPriceItem panel = new SalesItem.PanelPriceItem();
            panel.panelTarget = Child(row, name, typeof(RectTransform));
            GameObject before = Child(panel.panelTarget, "priceBefore", typeof(RectTransform));
            panel.textPriceBefore = Child(before, "textPriceBefore", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
            panel.textPriceAfter = Child(panel.panelTarget, "textPriceAfter", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
            return panel;
        }

        /// <summary>
        /// A button that AdBtnController drives: its cool-down text and its mask.
        /// </summary>
        public static GameObject AdButton(GameObject parent, string name)
        {
            GameObject button = Child(parent, name, typeof(RectTransform), typeof(Image), typeof(Button));
            Child(button, "DeadTimeTxt", typeof(RectTransform), typeof(Text));
            Child(button, "Mask", typeof(RectTransform), typeof(Image));
            return button;
        }

        /// <summary>
        /// The message pop-up: one panel per view type, in the type's order, each with the parts
        /// its type fills.
        /// </summary>
        static void BuildPopupMessageView(GameObject root)
        {
            PopupMessageView_UGUI view = root.AddComponent<PopupMessageView_UGUI>();
            view.textTitle = Child(root, "textTitle", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
            string[] names = System.Enum.GetNames(typeof(UIViewArgs.OpenPopupMessageViewArg.ViewType));
            view.panelViews = new GameObject[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                GameObject panel = Child(root, names[i], typeof(RectTransform));
                view.panelViews[i] = panel;
                Child(panel, "Content", typeof(RectTransform), typeof(Text), typeof(LocalizationComponent));
                GameObject icon = Child(panel, "Icon", typeof(RectTransform), typeof(Image));
                Child(icon, "Value", typeof(RectTransform), typeof(Text));
                Child(panel, "HeadIcon", typeof(RectTransform), typeof(Image));
                Child(panel, "Value", typeof(RectTransform), typeof(Text));
                Child(panel, "ButtonOK", typeof(RectTransform), typeof(Image), typeof(Button));
            }
            GameObject eventReward = view.panelViews[(int)UIViewArgs.OpenPopupMessageViewArg.ViewType.EventRewardGet];
            Child(eventReward, "RewardContent", typeof(RectTransform), typeof(RichText));
            GameObject icons = Child(eventReward, "Icons", typeof(RectTransform));
            for (int i = 1; i <= 2; i++)
            {
                GameObject rewardIcon = Child(icons, "Icon_" + i, typeof(RectTransform), typeof(Image));
                Child(rewardIcon, "Value_" + i, typeof(RectTransform), typeof(Text));
            }
            Child(eventReward, "Event_Icon", typeof(RectTransform), typeof(Image));
            Child(eventReward, "Title", typeof(RectTransform), typeof(Text));
        }
    }
}
