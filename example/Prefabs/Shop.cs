/*
 * Builds the shop screen for the host's asset table: RegisterShop maps the shop view's path to
 * BuildShopView, which hangs four tab lists under one content object. Each list comes from ListOf
 * with an Image on its row model, and the tab's item script is then added to that model. Sales
 * rows get three price panels from PricePanel, and heart rows get an ad-style buy button.
 */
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
        }

        /// <summary>
        /// The shop: one list per tab, each cloning a row that carries the tab's item script.
        /// </summary>
        static void BuildShopView(GameObject root)
        {
            GameShopView_UGUI view = root.AddComponent<GameShopView_UGUI>();
            view.content = Child(root, "content", typeof(RectTransform));

            // The list script sits on its own child, and ListOf then puts the listView child under
            // that same object.
            view.salesList = Child(view.content, "salesList", typeof(RectTransform), typeof(SalesListView)).GetComponent<SalesListView>();
            view.salesList.listView = ListOf(view.salesList.gameObject, typeof(Image));
            // Added after ListOf, so the script lands on the row model, which already carries
            // RectTransform and Image.
            SalesItem sales = view.salesList.listView.itemModel.AddComponent<SalesItem>();
            // Each panel becomes a named child of the row, so the three names must differ to be
            // told apart.
            sales.panelDiamondCost = PricePanel(sales.gameObject, "panelDiamondCost");
            sales.panelCoinCost = PricePanel(sales.gameObject, "panelCoinCost");
            sales.panelCashCost = PricePanel(sales.gameObject, "panelCashCost");

            view.gemList = Child(view.content, "gemList", typeof(RectTransform), typeof(GemListView)).GetComponent<GemListView>();
            view.gemList.ListView = ListOf(view.gemList.gameObject, typeof(Image));
            GemItem gem = view.gemList.ListView.itemModel.AddComponent<GemItem>();
            gem.textTopActivity = Child(gem.gameObject, "textTopActivity", typeof(RectTransform), typeof(Text), typeof(TextSpacing)).GetComponent<Text>();

            view.coinList = Child(view.content, "coinList", typeof(RectTransform), typeof(CoinListView)).GetComponent<CoinListView>();
            // Only the coin and heart lists are given a reference back to the shop view here.
            view.coinList.shopView = view;
            view.coinList.ListView = ListOf(view.coinList.gameObject, typeof(Image));
            view.coinList.ListView.itemModel.AddComponent<CoinItem>();

            view.heartList = Child(view.content, "heartList", typeof(RectTransform), typeof(HeartListView)).GetComponent<HeartListView>();
            view.heartList.shopView = view;
            view.heartList.ListView = ListOf(view.heartList.gameObject, typeof(Image));
            HeartItem heart = view.heartList.ListView.itemModel.AddComponent<HeartItem>();
            // The buy button shows the price next to the gem icon; on the ad row it is the ad
            // button.
            heart.buyBtn = AdButton(heart.gameObject, "buyBtn");
            // The price text becomes a child of the buy button, beside the DeadTimeTxt and Mask
            // that AdButton already made.
            heart.coin = Child(heart.buyBtn, "coin", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
            Child(heart.buyBtn, "gemIcon", typeof(RectTransform), typeof(Image));
        }

        /// <summary>
        /// A price panel; the crossed-out price has its own group, hidden when nothing is off.
        /// </summary>
        static SalesItem.PanelPriceItem PricePanel(GameObject row, string name)
        {
            SalesItem.PanelPriceItem panel = new SalesItem.PanelPriceItem();
            panel.panelTarget = Child(row, name, typeof(RectTransform));
            // textPriceBefore is nested in priceBefore, so hiding that group hides the crossed-out
            // price, while textPriceAfter hangs directly off the panel.
            GameObject before = Child(panel.panelTarget, "priceBefore", typeof(RectTransform));
            panel.textPriceBefore = Child(before, "textPriceBefore", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
            panel.textPriceAfter = Child(panel.panelTarget, "textPriceAfter", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
            return panel;
        }
    }
}
