// The hub's five section scenes, as the hub's HubSectionContainers name them. Each is a SceneController
// root with one child, the section's HubSection, which the hub takes in: its vertical scroll view and the
// section's lists with their (inactive) templates, which the code clones, and its help tooltip (HubTooltip).
// - Shop: three ShopLists (packs, gems, coins) over the store's products, a ShopListItem template each,
//   the sparkles' renderer over a bought item and the "no connection" callout.
// - Packs: a PackListItem template per pack slot, its footers by status (empty, waiting, idle, ready;
//   the idle one third, as PackTutorial takes it) and the timer of the unlocking pack.
// - LevelSelect: one LevelSelectMap with a LevelSelectButton per level of Assets.levels ("Level1", ...)
//   and the template of the dots of the path between them.
// - Workshop: a WorkshopListItem card template, cloned under Heroes and Towers (named by the unit's id).
// - Achievements: the AchievementList with its AchievementListItem template; beside it the hub's achievement
//   parts: HubAchievements and the AchievementToaster.
using App;
using LorvaTor;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static class SectionScenes
    {
        // The root of a section scene and its section, stretched over the hub page that takes it in,
        // with its vertical scroll view; the content goes under section.container.
        static T Section<T>(string scene, string name) where T : HubSection
        {
            var root = Ui.Root<SceneController>(scene);
            var section = Ui.Add<T>(root, name);
            HubScene.Fill(section.transform);
            section.verticalScroll = Ui.Scroll(section, "Scroll");
            HubScene.Fill(section.verticalScroll.transform);
            HubScene.Fill(section.verticalScroll.viewport);
            section.container = section.verticalScroll.content;
            HelpTooltip(section, scene + "Help", section, "help_" + scene.ToLowerInvariant());
            return section;
        }

        /// <summary>
        /// A help tooltip (HubTooltip) that the hub's Help shows in its section (or, with none, in every section): its
        /// Tooltip, hidden until then, holds the description term's text.
        /// </summary>
        public static HubTooltip HelpTooltip(Component parent, string name, HubSection section, string term)
        {
            var area = Ui.Add<HubTooltip>(parent, name);
            area.hubSection = section;
            area.description = term;
            area.replace = false; // beside the others that Help shows
            var tooltip = area.tooltip = Ui.Add<Tooltip>(area, name + "Tooltip");
            tooltip.background = Ui.Image(tooltip, "Background");
            tooltip.content = Ui.Group(tooltip, "Content");
            tooltip.description = Ui.Label(tooltip.content, name + "Text");
            tooltip.text = tooltip.description.GetComponent<Text>();
            tooltip.pointers = new Image[0];
            return area;
        }

        [Scene("Shop")]
        static void BuildShop()
        {
            var shop = Section<Shop>("Shop", "ShopPage");
            // The sparkles over a bought item: a renderer of the effects' camera, its spawner, for a second.
            var camera = new GameObject("ShopVfxCamera").AddComponent<Camera>();
            camera.gameObject.AddComponent<VfxSpawner>();
            var vfx = Ui.Add<VfxRenderer>(shop.container, "BuyVfx");
            vfx.image = vfx.gameObject.AddComponent<RawImage>();
            vfx.source = camera;
            vfx.duration = 1;
            var sparkles = Ui.Object(vfx, "Sparkles");
            sparkles.SetActive(false);
            vfx.vfx = new Vfx { prefab = sparkles };
            shop.packs = Offers(shop.container, "PackOffers", ShopList.ListType.packs, vfx);
            shop.hard = Offers(shop.container, "GemOffers", ShopList.ListType.hard, vfx);
            shop.soft = Offers(shop.container, "CoinOffers", ShopList.ListType.soft, vfx);
        }

        static ShopList Offers(Component parent, string name, ShopList.ListType type, VfxRenderer vfx)
        {
            var list = Ui.Add<ShopList>(parent, name);
            list.type = type;
            list.dataSource = Assets.storeProducts;
            list.title = Ui.Label(list, name + "Title");
            list.vfxRenderer = vfx;
            list.buyVfx = vfx.vfx;
            list.connectionCalloutPrefab = Assets.noConnectionCallout;
            var item = Ui.Image(Ui.Panel(list, "Items"), "Item").gameObject.AddComponent<ShopListItem>();
            item.gameObject.SetActive(false);
            item.title = Ui.Label(item, "Title");
            item.image = Ui.Image(item, "Image");
            item.packImage = Hidden(Ui.Image(item, "PackImage"));
            item.currencyImage = Hidden(Ui.Image(item, "CurrencyImage"));
            item.videoImage = Hidden(Ui.Image(item, "VideoImage"));
            item.valueText = Ui.Text(item, "Value");
            item.valueColor = new Color(0.55f, 0.95f, 0.22f);
            item.unaffordableColor = new Color(0.9f, 0.2f, 0.2f);
            var buy = Ui.Button(item, "Buy");
            item.footers.buy = (RectTransform)buy.transform;
            item.counter = HubScene.Counter(buy, "Price", "PriceAmount", App.Store.Resource.hard);
            list.itemPrefab = item;
            return list;
        }

        [Scene("Packs")]
        static void BuildPacks()
        {
            var packs = Section<Packs>("Packs", "PacksPage");
            var slot = Ui.Image(Ui.Panel(packs.container, "Slots"), "PackSlot").gameObject.AddComponent<PackListItem>();
            slot.gameObject.SetActive(false);
            slot.title = Ui.Label(slot, "Title");
            slot.image = Ui.Image(slot, "Image");
            slot.footer = Ui.Panel(slot, "Footer");
            slot.footers.empty = Ui.Label(slot.footer, "Empty", "pack_slot_empty").GetComponent<RectTransform>();
            slot.footers.waiting = Footer(slot.footer, "SpeedUp", "pack_speed_up");
            slot.footers.idle = Footer(slot.footer, "Unlock", "pack_unlock");
            slot.footers.ready = Footer(slot.footer, "Open", "pack_open");
            slot.timerView = Ui.Add<TimerView>(slot.footers.waiting, "Timer");
            slot.timerView.text = slot.timerView.gameObject.AddComponent<Text>();
            slot.counter = HubScene.Counter(slot.footers.waiting, "SpeedUpPrice", "SpeedUpAmount", App.Store.Resource.hard);
            packs.itemPrefab = slot;
            packs.connectionCalloutPrefab = Assets.noConnectionCallout;
        }

        static RectTransform Footer(Component parent, string name, string term)
        {
            var button = Ui.Button(parent, name, null, term);
            button.gameObject.AddComponent<ButtonEffects>();
            return (RectTransform)button.transform;
        }

        [Scene("LevelSelect")]
        static void BuildLevelSelect()
        {
            var levels = Section<LevelSelect>("LevelSelect", "LevelsPage");
            var map = Ui.Add<LevelSelectMap>(levels.container, "Map");
            map.mapScroll.scrollRect = levels.verticalScroll;
            for (int i = 0; i < Assets.levels.Count; i++)
            {
                var button = Ui.Button(map, "Level" + (i + 1)).gameObject.AddComponent<LevelSelectButton>();
                ((RectTransform)button.transform).anchoredPosition = new Vector2(0, -300 + 200 * i);
                button.button = button.GetComponent<Button>();
                button.number = Ui.Text(button, "Number");
                button.stars = Ui.Text(button, "Stars");
                button.lockIcon = Ui.Image(button, "Lock").gameObject;
                map.levels.Add(new LevelSelectMap.MapLevel { level = Assets.levels[i], levelButton = button });
            }
            map.pathItemPrefab = Hidden(Ui.Image(map, "PathDot")).gameObject.AddComponent<LevelPathItem>();
            levels.maps = new[] { map };
        }

        [Scene("Workshop")]
        static void BuildWorkshop()
        {
            var workshop = Section<WorkshopScene>("Workshop", "WorkshopPage");
            workshop.heroes.container = Ui.Panel(workshop.container, "Heroes");
            workshop.towers.container = Ui.Panel(workshop.container, "Towers");
            workshop.itemPrefab = Card(workshop.container, "UnitCard");
            workshop.itemPrefab.gameObject.SetActive(false);
        }

        /// <summary>A unit card (also the Loadout's cards and slots): a button with the unit's icon, name, level and items.</summary>
        public static WorkshopListItem Card(Component parent, string name)
        {
            var card = Ui.Button(parent, name).gameObject.AddComponent<WorkshopListItem>();
            card.button = card.GetComponent<Button>();
            card.icon = Ui.Image(card, "Icon");
            card.title = Ui.Label(card, "Name");
            card.level = Ui.Text(card, "Level");
            card.count = Ui.Text(card, "Cards");
            card.locked = Hidden(Ui.Image(card, "Locked")).gameObject;
            card.upgradeable = Hidden(Ui.Image(card, "Upgradeable")).gameObject;
            return card;
        }

        [Scene("Achievements")]
        static void BuildAchievements()
        {
            var achievements = Section<Achievements>("Achievements", "AchievementsPage");
            var list = achievements.achievements = Ui.Add<AchievementList>(achievements.container, "AchievementList");
            list.scroll = achievements.verticalScroll;
            var item = list.itemPrefab = Ui.Image(list, "Achievement").gameObject.AddComponent<AchievementListItem>();
            item.gameObject.SetActive(false);
            item.titleHolder = Ui.Label(item, "Title");
            item.descriptionHolder = Ui.Label(item, "Description");
            item.levelHolder = Ui.Panel(item, "Level");
            for (int i = 1; i <= 3; i++) Ui.Image(item.levelHolder, "Star" + i);
            item.iconHolder = Ui.Image(item, "Icon");
            item.iconOverlayHolder = Ui.Image(item, "IconOverlay");
            var footers = item.progressFooters = new AchievementListItem.Footers { resourceIcons = Assets.resourceIcons };
            footers.collect = Ui.Group(item, "Collect").GetComponent<RectTransform>();
            footers.collectAmount = Ui.Text(footers.collect, "CollectAmount");
            footers.collectIcon = Ui.Image(footers.collect, "CollectIcon");
            item.collectButton = Ui.Button(footers.collect, "CollectButton", null, "achievement_collect");
            footers.inProgress = Ui.Panel(item, "InProgress");
            footers.inProgressAmount = Ui.Text(footers.inProgress, "RewardAmount");
            footers.inProgressIcon = Ui.Image(footers.inProgress, "RewardIcon");
            footers.inProgressCounter = Ui.Add<ProgressCounter>(footers.inProgress, "Progress");
            footers.inProgressCounter.counter = footers.inProgressCounter.gameObject.AddComponent<Text>();
            footers.completed = (RectTransform)Ui.Label(item, "Completed", "achievement_completed").transform;
        }

        /// <summary>
        /// The hub's achievement parts: HubAchievements (packs opened, daily rewards taken) and the toaster.
        /// </summary>
        public static void HubAchievements(Component hub)
        {
            var achievements = hub.gameObject.AddComponent<HubAchievements>();
            achievements.openXPacks = Assets.achievements.achievements.Find(a => a.name == "openXPacks");
            achievements.getXDailyRewards = Assets.achievements.achievements.Find(a => a.name == "getXDailyRewards");
            Toaster(hub);
        }

        /// <summary>
        /// The toast of a completed achievement or step (AchievementToaster, which hides itself until one comes):
        /// "Achievement unlocked!", its title, icon and three stars.
        /// </summary>
        public static AchievementToaster Toaster(Component parent)
        {
            var toaster = Ui.Add<AchievementToaster>(parent, "AchievementToaster");
            toaster.gameObject.AddComponent<CanvasGroup>(); // what its slide fades
            toaster.container = Ui.Panel(toaster, "ToastContainer");
            Ui.Label(toaster.container, "ToastHeader", "achievement_get");
            toaster.title = Ui.Label(toaster.container, "ToastTitle");
            toaster.icon = Ui.Image(toaster.container, "ToastIcon");
            toaster.iconOverlay = Ui.Image(toaster.container, "ToastIconOverlay");
            toaster.starImages = new[] { Ui.Image(toaster.container, "ToastStar1"), Ui.Image(toaster.container, "ToastStar2"), Ui.Image(toaster.container, "ToastStar3") };
            return toaster;
        }

        static T Hidden<T>(T component) where T : Component
        {
            component.gameObject.SetActive(false);
            return component;
        }
    }
}
