// The shop's popups:
// - ShopPopup (UI.ShopPopup): the confirmation of a buy for hard currency (coins or a pack from the shop, or a
//   pack slot's speed-up): the item's title, its currency layout (icon and "you get" text) or its pack layout
//   (icon and a PackStatItem per range of cards, coins and gems, cloned from the template beside their
//   container), the price counter and the Confirm button (ShopPopup hooks it itself; its ButtonEffects), and Close.
// - GoToShopPopup (UI.GoToShopPopup): not enough currency; GoToShop takes the player to the shop, Close not.
// - DailyRewardPopup (UI.DailyRewardVideoPopup): after the daily reward, watch a video for another one.
// - TapjoyNoFreeAdsPopup (UI.NoFreeAdsPopup): no more free videos for now, and when the next one comes.
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    static class ShopPopupScenes
    {
        [Scene(ShopPopup.SCENE)]
        static void Shop()
        {
            var popup = Ui.Popup<ShopPopup>(ShopPopup.SCENE);
            popup.storeItemLayout = Ui.Panel(popup.window, "StoreItem");
            popup.title = Ui.Label(popup.storeItemLayout, "Title");

            popup.currencyLayout = Ui.Group(popup.storeItemLayout, "Currency");
            popup.currencyIcon = Ui.Image(popup.currencyLayout, "CurrencyIcon");
            popup.currencyDescription = Ui.Label(popup.currencyLayout, "CurrencyDescription");
            popup.amountColor = new Color(0.55f, 0.95f, 0.22f);

            popup.packLayout = Ui.Group(popup.storeItemLayout, "Pack");
            popup.packIcon = Ui.Image(popup.packLayout, "PackIcon");
            popup.packStatContainer = Ui.Panel(popup.packLayout, "PackStats");
            var stat = popup.packStatePrefab = Ui.Add<PackStatItem>(popup.packLayout, "PackStat");
            stat.icon = Ui.Image(stat, "StatIcon");
            stat.title = Ui.Label(stat, "StatText");

            popup.packAccLayout = Ui.Group(popup.storeItemLayout, "PackAccelerate");
            popup.packAccIcon = Ui.Image(popup.packAccLayout, "PackAccelerateIcon");

            popup.messageText = Ui.Label(popup.window, "Message");
            popup.buyButton = Ui.Button(popup.window, "Confirm", null, "shop_confirm");
            popup.buyButton.gameObject.AddComponent<ButtonEffects>(); // PackTutorial presses it through them
            popup.resourceCounter = HubScene.Counter(popup.buyButton, "Price", "PriceAmount", App.Store.Resource.hard);
            popup.unaffordableColor = new Color(0.9f, 0.2f, 0.2f);
            Ui.Button(popup.window, "Close", popup.Close, "shop_cancel");
        }

        [Scene(GoToShopPopup.SCENE)]
        static void GoToShop()
        {
            var popup = Ui.Popup<GoToShopPopup>(GoToShopPopup.SCENE);
            popup.title = Ui.Label(popup.window, "Title");
            popup.description = Ui.Label(popup.window, "Description");
            Ui.Button(popup.window, "GoToShop", popup.GoToShop, "shop_go");
            Ui.Button(popup.window, "Close", popup.Close, "shop_cancel");
        }

        [Scene(DailyRewardVideoPopup.SCENE)]
        static void DailyRewardVideo()
        {
            var popup = Ui.Popup<DailyRewardVideoPopup>(DailyRewardVideoPopup.SCENE);
            popup.title = Ui.Label(popup.window, "Title", "daily_video_title");
            popup.description = Ui.Label(popup.window, "Description", "daily_video_desc");
            Ui.Button(popup.window, "WatchVideo", popup.WatchVideo, "daily_video_watch");
            Ui.Button(popup.window, "Close", popup.Close, "daily_video_close");
        }

        // The description's text is written by NoFreeAdsPopup.Set (the delay), so its Localize has no term.
        [Scene(NoFreeAdsPopup.SCENE)]
        static void NoFreeAds()
        {
            var popup = Ui.Popup<NoFreeAdsPopup>(NoFreeAdsPopup.SCENE);
            popup.title = Ui.Label(popup.window, "Title", "tapjoy_nofreeads_title");
            popup.description = Ui.Label(popup.window, "Description");
            Ui.Button(popup.window, "Ok", popup.ClickOk, "ok");
        }
    }
}
