/*
 * Exercises the hub's shop, ad videos, pack slots and daily reward through clicks and direct calls
 * to the game's managers, and checks the wallet, the workshop's card count and the top scene. The
 * constructor runs before every test and brings a fresh game to the hub: training marked complete,
 * intro watched, three stars on the first level's first difficulty, then Play. Buy and Cards are
 * the shared helpers: Buy clicks a Buy button by its index and, unless told not to, confirms. The
 * wallet figures below start from 150 gems and 300 coins, as the assertions show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App;
using UI;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.Jobs
{
    // The shop, free gems by video, the pack slots and the daily reward, from the hub as the player reaches it:
    // the training done, the first level won (so the daily reward is open), Play on the title.
    public class ShopJobs : StartTest
    {
        // The shop's Buy buttons in the order `show` lists them: the packs (medium, large, epic), the gems
        // (the free video, then three for money), the coins (three for gems).
        const int MediumPack = 1, EpicPack = 3, VideoGems = 4, MoneyGems = 5, Coins500 = 8;

        public ShopJobs()
        {
            // Gameplay is registered as an empty object so that Play can load it.
            Runtime.RegisterScene("Gameplay", () => new GameObject("Gameplay"));
            RunUntilTitleReady();
            Main.tutorials.SetAllComplete();
            Main.data.introWatched = true;
            Start.Assets.levels[0].difficulties[0].state.stars = 3;
            Click("Play");
            // Waits until the hub has a section and the Loading scene is gone, so that clicks land
            // on the hub.
            RunUntil(() => Hub.main != null && Hub.main.currentSection != null && !Main.scenes.HasInstance("Loading"));
            Run(1);
        }

        /// <summary>
        /// Total card count across all workshop items; a rise shows that a pack's cards arrived.
        /// </summary>
        static int Cards => Main.workshop.items.Values.Sum();

        /// <summary>
        /// The item index follows the order of the constants above; with confirm false, any popup
        /// the click opened is left for the caller to check.
        /// </summary>
        static void Buy(int item, bool confirm = true)
        {
            Click("Buy#" + item);
            Run(1);
            if (!confirm) return;
            Click("Confirm");
            Run(2);
        }

        [Fact]
        public void GemsBuyCoinsAndAPackAfterTheConfirmationAndGoToShopShowsWhenShort()
        {
            Click("MenuShop");
            Run(1);
            // 500 coins for gems: 300 + 500 = 800 coins and 150 − 20 = 130 gems.
            Buy(Coins500);
            Assert.Equal(800, Main.wallet.soft);
            Assert.Equal(130, Main.wallet.hard);

            int cards = Cards;
            // The medium pack costs 30 gems (130 to 100) and opens at once into coins and cards,
            // shown in PackPopup.
            Buy(MediumPack);
            Assert.Equal("PackPopup", Top);
            Assert.Equal(100, Main.wallet.hard);
            Assert.True(Main.wallet.soft > 800);
            Assert.True(Cards > cards);
            Click("Ok");
            Run(1);

            Buy(EpicPack); // 150 gems
            // With 100 gems the epic pack can't be bought: nothing is charged, and GoToShopPopup
            // leads to the shop section.
            Assert.Equal("GoToShopPopup", Top);
            Assert.Equal(100, Main.wallet.hard);
            Click("GoToShop");
            Run(1);
            Assert.Equal(Shop.SECTION_INDEX, Hub.main.currentSection.index);
        }

        [Fact]
        public void AMoneyProductGoesToTheBillingStandInAndEndsUnpaid()
        {
            var errors = new List<string>();
            // Records each failed purchase as its item id and error.
            Main.store.onItemPurchaseError.AddListener((item, error) => errors.Add(item.id + " " + error));
            Click("MenuShop");
            Run(1);

            Buy(MoneyGems, confirm: false);
            // The money purchase fails at once as unavailable, with no gems given and no pack
            // popup.
            Assert.Equal(new[] { "store_hard_1 PurchasingUnavailable" }, errors);
            Assert.Equal(150, Main.wallet.hard);
            Assert.False(Main.scenes.HasInstance("PackPopup"));
        }

        [Fact]
        public void AVideoGivesFreeGemsThenTheLimiterShowsNoFreeAds()
        {
            Click("MenuShop");
            Run(1);
            // The free video needs no confirmation; Synchronize shows while it plays.
            Buy(VideoGems, confirm: false);
            Assert.Equal("Synchronize", Top);
            RunUntil(() => !Main.scenes.HasInstance("Synchronize"));
            // The video adds 5 gems: 150 to 155.
            Assert.Equal(155, Main.wallet.hard);

            Buy(VideoGems, confirm: false);
            // A second video straight away is refused by the ads limiter, which wants 15 minutes
            // after the last view (see the limiter test) and shows the time still left.
            Assert.Equal("TapjoyNoFreeAdsPopup", Top);
            Assert.Contains("Come back in 14 min", Screen());
            Assert.Equal(155, Main.wallet.hard);
        }

        // A video not loaded yet, when the ad server answers with no ad, then with an error: its loading goes and
        // it is dismissed each time; the next one completes once
        [Fact]
        public void AVideoThatFindsNoAdLeavesItsLoadingAndTheNextOneCompletesOnce()
        {
            int completed = 0, dismissed = 0;
            void Show()
            {
                // Counts completion and dismissal separately; Run(1) lets the placement answer.
                Main.tapjoyPlacements.Show(TapjoyPlacementType.LevelLoseExtendPlay, () => completed++, () => dismissed++);
                Run(1);
            }

            foreach (var error in new[] { null, "server error" })
            {
                // Null sets an empty answer (noContent) and the string a request error; each pass
                // must leave no Synchronize scene and a time scale of 1, so the game is not left
                // paused.
                TapjoyUnity.TJPlacement.noContent = error == null;
                TapjoyUnity.TJPlacement.requestError = error;
                Show();
                Assert.False(Main.scenes.HasInstance("Synchronize"));
                Assert.Equal(1, Time.timeScale);
            }
            Assert.Equal(2, dismissed);

            // noContent is already false from the loop's second pass, so this request succeeds.
            TapjoyUnity.TJPlacement.requestError = null;
            Show();
            // Three more seconds let the video finish; completion counts once, and the two earlier
            // dismissals stay the only ones.
            Run(3);
            Assert.Equal((1, 2), (completed, dismissed));
            Assert.False(Main.scenes.HasInstance("Synchronize"));
        }

        [Fact]
        public void FullSlotsSendToThePacksWhereOneUnlocksIsSpedUpForGemsAndOpensIntoTheWalletAndTheWorkshop()
        {
            // Adding every pack fills all slots, so starting a level leads to GoToPackPopup
            // instead.
            foreach (var pack in Start.Assets.packs) Main.packs.Add(pack, PackTier.Tier1);
            Click("Level1");
            Run(1);
            Assert.Equal("GoToPackPopup", Top);
            Click("GoToPacks");
            Run(1);
            Assert.Equal(Packs.SECTION_INDEX, Hub.main.currentSection.index);

            var medium = Main.packs.GetPackItemBySlot(1);
            // Unlock#2 is the button for slot 1, the medium pack: its timer is 30 minutes and its
            // speed-up costs 3 gems.
            Click("Unlock#2");
            Run(1);
            Assert.Equal(30 * 60, medium.timer.total);
            Assert.True(medium.IsUnlocking());
            Assert.Contains("text SpeedUpAmount: \"3\"", Screen());

            int soft = (int)Main.wallet.soft, cards = Cards;
            // Speed-up plus Confirm costs 3 gems (150 to 147), opens the pack and frees slot 1,
            // both in the lookup and in the saved state.
            Click("SpeedUp");
            Run(1);
            Click("Confirm");
            Run(2);
            Assert.Equal("PackPopup", Top);
            Assert.Equal(147, Main.wallet.hard);
            Assert.True(Main.wallet.soft > soft);
            Assert.True(Cards > cards);
            Assert.Null(Main.packs.GetPackItemBySlot(1));
            Assert.DoesNotContain(Main.packs.state.items, info => info.slot == 1);
        }

        [Fact]
        public void TheDailyRewardGivesAPackRestartsItsTimerAndAVideoGivesAnother()
        {
            var packs = Main.dailyRewardManager.packs;
            // A list holding only null makes the draw give no pack, and the reward must stay
            // available; the real list is put back afterwards.
            Main.dailyRewardManager.packs = new List<Pack> { null }; // a draw that gives no pack
            Click("DailyReward");
            Run(2);
            Assert.True(Hub.main.dailyRewards.isAvailable);
            Main.dailyRewardManager.packs = packs;

            float soft = Main.wallet.soft;
            Click("DailyReward");
            Run(2);
            Assert.Equal("PackPopup", Top);
            Assert.True(Main.wallet.soft > soft);
            // The reward taken restarts a 24-hour timer, allowing up to 10 seconds already passed.
            Assert.InRange(Main.dailyRewardManager.timer.remaining, 24 * 3600 - 10, 24 * 3600);

            Click("Ok");
            // Closing the pack popup brings DailyRewardPopup back with a video offer, which gives
            // a second pack.
            RunUntil(() => Top == "DailyRewardPopup");
            Run(1);
            soft = Main.wallet.soft;
            Click("WatchVideo");
            RunUntil(() => Top == "PackPopup");
            Assert.True(Main.wallet.soft > soft);
            Click("Ok");
            Run(1);

            Click("DailyReward"); // the next one waits for its timer
            Run(1);
            // Too early, so an InformationPopup shows instead of a pack.
            Assert.Equal("InformationPopup", Top);
            Click("Ok");
            Run(1);
            Main.dailyRewardManager.timer.End(); // a day later
            Run(1);
            Click("DailyReward");
            Run(2);
            Assert.Equal("PackPopup", Top);
        }

        [Fact]
        public void TheAdsLimiterAllowsFiveVideosADayAtLeastFifteenMinutesApart()
        {
            var limiter = Main.tapjoyIntegration.adsLimiter;
            // This is the limiter's saved timestamp list, so moving its entries back moves the
            // views back in time.
            var views = Main.saveManager.Get<TapjoyAdsLimiter.SaveState>(TapjoyAdsLimiter.STORAGE_KEY).timestamps;
            void Ago(double minutes) // the saved views took place that long before
            {
                // Shifts every saved view back by the given minutes, in place of waiting.
                for (int i = 0; i < views.Count; i++) views[i] = views[i].AddMinutes(-minutes);
            }

            // Each pass allows one view, which is still blocked 14 minutes later and allowed again
            // at 15; after five passes the views are 75, 60, 45, 30 and 15 minutes old.
            for (int i = 0; i < 5; i++)
            {
                Assert.True(limiter.CanPlayAds());
                limiter.AddTimestamp();
                Assert.False(limiter.CanPlayAds());
                Ago(14);
                Assert.False(limiter.CanPlayAds());
                Ago(1);
            }
            Assert.False(limiter.CanPlayAds()); // five in the last 75 minutes
            // The wait left runs until the oldest view is a day old: 24 × 60 − 75 = 1365 minutes,
            // to the nearest minute.
            Assert.Equal(24 * 60 - 75, limiter.GetShortestDelaiString().TotalMinutes, 0);

            // After this shift the oldest view is exactly a day old; CanPlayAds then allows a view
            // and drops that entry, leaving four.
            Ago(24 * 60 - 75); // the first is a day old
            Assert.True(limiter.CanPlayAds());
            Assert.Equal(4, views.Count);
        }

        [Fact]
        public void APackUnlocksOneAtATimeOnTrustedTimeAndItsSpeedUpCostsATenthOfAGemAMinuteLeft()
        {
            // The epic pack in slot 0 takes 240 minutes, and a tenth of a gem a minute prices its
            // speed-up at 24.
            Main.packs.Add(Start.Assets.packs[3], PackTier.Tier1); // 240 minutes
            Main.packs.Add(Start.Assets.packs[0], PackTier.Tier1);
            PackItem epic = Main.packs.GetPackItemBySlot(0), small = Main.packs.GetPackItemBySlot(1);
            Assert.Equal(24, epic.GetAcceleratePrice());

            // Without trusted time Unlock returns null; once packs are valid it returns the timer.
            Main.time.Invalidate();
            Assert.Null(Main.packs.Unlock(epic));
            RunUntil(() => Main.packs.IsInValidState());
            var timer = Main.packs.Unlock(epic);
            Assert.Equal(240 * 60, timer.total);
            // Only one pack unlocks at a time, so the small one is refused while the epic one
            // unlocks.
            Assert.Null(Main.packs.Unlock(small));

            timer.start -= TimeSpan.FromMinutes(100).Ticks; // its saved start, 100 minutes earlier
            Run(0.1f);
            // 100 of the 240 minutes gone leaves 140, so 14 gems; accelerating pays them (150 −
            // 14) and readies the pack, which frees unlocking for the small one.
            Assert.Equal(14, epic.GetAcceleratePrice());
            Main.packs.Accelerate(epic);
            Assert.Equal(150 - 14, Main.wallet.hard);
            Assert.True(epic.IsReadyToOpen());
            Assert.NotNull(Main.packs.Unlock(small));
        }

        // A second Open (a repeated tap) before the pack's popup closes gives nothing more
        [Fact]
        public void APackOpenedTwiceGivesItsContentsOnce()
        {
            Main.packs.Add(Start.Assets.packs[1], PackTier.Tier1);
            var medium = Main.packs.GetPackItemBySlot(0);
            RunUntil(() => Main.packs.IsInValidState());
            // Ending the unlock timer makes the pack ready at once, so Open can run.
            Main.packs.Unlock(medium).End();
            Assert.NotNull(Main.packs.Open(medium));
            float soft = Main.wallet.soft;
            int cards = Cards;

            // The second Open returns null and leaves coins and cards unchanged.
            Assert.Null(Main.packs.Open(medium));
            Assert.Equal(soft, Main.wallet.soft);
            Assert.Equal(cards, Cards);
        }
    }
}
