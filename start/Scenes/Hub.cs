// The hub (UI.Hub): a horizontally paged ScrollRect (ScrollRectSnap, ScrollController, HubGestures for the
// Lean Touch swipes) whose content holds one HubSectionContainer per section, in the order of the section
// indices (0 Shop, 1 Packs, 2 LevelSelect, 3 Workshop, 4 Achievements); each pushes its section scene
// (start/Scenes/Sections.cs) and takes in its HubSection. HubLoader locks the hub until they have loaded,
// and the hub holds the preloader until then (hasOperations). The menu has a HubMenuButton per section in
// the same order; the resources bar (MainResources) shows the wallet's coins and gems; HubStars the stars
// on the level map; Settings and Help (HubHelp.Toggle) are buttons, and the menu's help tooltip shows in
// every section. HubCulling parks far sections under a disabled canvas. The hub opens on the level map.
// Beside them: the daily mission and reward widgets, the hub's achievements and their toaster
// (start/Scenes/Sections.cs), and its tutorials (start/Scenes/HubTutorials.cs).
using LorvaTor.UI;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static class HubScene
    {
        const float Width = 1920, Height = 1080;

        // Scene, section id (its menu term is "menu_" + id) and menu button, in section index order.
        static readonly (string scene, string id, string button)[] Sections =
        {
            ("Shop", "shop", "MenuShop"),
            ("Packs", "packs", "MenuPacks"),
            ("LevelSelect", "levels", "MenuLevels"),
            ("Workshop", "workshop", "MenuWorkshop"),
            ("Achievements", "achievements", "MenuAchievements"),
        };

        [Scene(Hub.SCENE)]
        static void Build()
        {
            var hub = Ui.Root<Hub>(Hub.SCENE);
            var root = (RectTransform)hub.transform;
            root.Size(Width, Height).anchoredPosition = new Vector2(Width / 2, Height / 2);
            hub.hasOperations = true;
            hub.music = Assets.music.title;
            hub.hubCamera = new GameObject("HubCamera").AddComponent<Camera>();

            // The pages: each section container one screen wide, side by side in the content.
            var pages = Ui.Scroll(hub, "Pages", true);
            Fill(pages.transform);
            Fill(pages.viewport);
            hub.container = pages.content;
            Page(pages.content, Sections.Length);
            for (int i = 0; i < Sections.Length; i++)
            {
                var container = Ui.Add<HubSectionContainer>(pages.content, Sections[i].scene + "Section");
                container.scene = Sections[i].scene;
                container.id = Sections[i].id;
                Page(container.transform, 1).anchoredPosition = new Vector2(i * Width, 0);
            }
            hub.scrollSnap = pages.gameObject.AddComponent<ScrollRectSnap>();
            hub.scrollSnap.container = pages.content;
            hub.scrollSnap.currentIndex = LevelSelect.SECTION_INDEX;
            hub.scrollController = pages.gameObject.AddComponent<ScrollController>();
            hub.scrollController.horizontal = pages;
            // Each section gives its own vertical scroll; until then an empty one (not a two-way blank).
            hub.scrollController.vertical = Ui.Scroll(hub.scrollController, "NoVerticalScroll");
            hub.scrollController.vertical.gameObject.SetActive(false);
            hub.gestures = pages.gameObject.AddComponent<HubGestures>();
            hub.gestures.snap = hub.scrollSnap;
            hub.gestures.scrollRect = pages;
            hub.gestures.scrollControl = hub.scrollController;

            var offCanvas = Ui.Add<Canvas>(hub, "OffCanvas");
            offCanvas.enabled = false;
            hub.gameObject.AddComponent<HubLoader>();
            hub.help = hub.gameObject.AddComponent<HubHelp>();
            hub.gameObject.AddComponent<HubCulling>().offCanvas = offCanvas.transform;

            // The resources bar, and the stars won on the map.
            hub.resources = Ui.Add<MainResources>(hub, "Resources");
            hub.resources.soft = Counter(hub.resources, "SoftCounter", "Coins", App.Store.Resource.soft);
            hub.resources.hard = Counter(hub.resources, "HardCounter", "Gems", App.Store.Resource.hard);
            hub.resources.resourceFxPrefab = Ui.Add<ResourceEffect>(hub, "ResourceEffect");
            hub.resources.resourceFxPrefab.itemPrefab = Ui.Image(hub.resources.resourceFxPrefab, "Icon");
            hub.resources.resourceFxPrefab.icons = Assets.resourceIcons;
            hub.resources.resourceFxPrefab.gameObject.SetActive(false);
            var stars = Ui.Group(hub, "Stars").gameObject.AddComponent<HubStars>();
            stars.group = stars.GetComponent<CanvasGroup>();
            stars.text = Ui.Text(stars, "StarsCount");
            stars.displayTotal = true;

            // The menu: a button per section, its title shown while it is selected.
            hub.menu = Ui.Add<HubMenu>(hub, "Menu");
            hub.menu.hub = hub;
            hub.menu.container = Ui.Panel(hub.menu, "Buttons");
            foreach (var section in Sections)
            {
                var button = Ui.Image(hub.menu.container, section.button).gameObject.AddComponent<HubMenuButton>();
                button.locale = "menu_" + section.id;
                button.icon = Ui.Image(button, "Icon");
                button.titleTransform = (RectTransform)Ui.Group(button, "Title").transform;
                button.title = Ui.Label(button.titleTransform, section.button + "Title");
                button.notifyGameObject = Ui.Image(button, "Notification").gameObject;
                button.notifyText = Ui.Text(button.notifyGameObject.transform, "NotificationCount");
            }

            Ui.Button(hub, "Settings", hub.ShowSettings, "settings");
            Ui.Button(hub, "Help", hub.help.Toggle, "help");
            SectionScenes.HelpTooltip(hub.menu, "MenuHelp", null, "help_menu");
            hub.calloutContainer = Ui.Panel(hub, "Callouts");
            hub.interactivityLock = Ui.Image(hub, "InteractivityLock");
            hub.interactivityLock.color = Color.clear;
            Fill(hub.interactivityLock.transform);

            DailyMission(hub);
            DailyReward(hub);
            SectionScenes.HubAchievements(hub);
            HubTutorialsScene.Add(hub);
        }

        // The daily mission widget (a tap selects it: the mission's popup, or the lock's information), its timer
        // to the next mission, its image that calls for attention, and the mission's info button (shown while a
        // mission is being played).
        static void DailyMission(Hub hub)
        {
            var button = Ui.Button(hub, "DailyMission");
            var mission = hub.dailyMission = button.gameObject.AddComponent<UI.DailyMission>();
            button.onClick.AddPersistentListener(mission.Select);
            mission.button = button;
            mission.missionImage = Ui.Image(button, "MissionImage");
            mission.missionImage.gameObject.AddComponent<ColorTweaks>();
            mission.selectText = Ui.Label(button, "MissionSelect", "mission_select").gameObject;
            mission.timerView = Ui.Add<TimerView>(button, "MissionTimer");
            mission.timerView.text = mission.timerView.gameObject.AddComponent<Text>();
            mission.packImageHolder = Ui.Panel(button, "MissionPack").gameObject;
            mission.packImage = Ui.Image(mission.packImageHolder.transform, "MissionPackImage");
            mission.noConnectionCalloutPrefab = Assets.noConnectionCallout;
            mission.alertClip = Assets.Clip("mission_alert");
            var info = Ui.Button(hub, "MissionInfo", null, "mission_info").gameObject.AddComponent<MissionInfoButton>();
            info.button = info.GetComponent<Button>();
        }

        // The daily reward widget: a tap collects the gift (Collect, proposing the video for another one), or tells
        // when it comes; the gift's image jumps while it is ready, else its TimerView counts down; the pack given
        // shows in its holder.
        static void DailyReward(Hub hub)
        {
            var button = Ui.Button(hub, "DailyReward");
            var reward = hub.dailyRewards = button.gameObject.AddComponent<UI.DailyReward>();
            button.onClick.AddPersistentListener(reward, "Collect", true);
            reward.button = button;
            reward.giftImage = Ui.Image(button, "GiftImage");
            reward.collectText = Ui.Label(button, "GiftCollect", "daily_collect").gameObject;
            reward.timerView = Ui.Add<TimerView>(button, "GiftTimer");
            reward.timerView.text = reward.timerView.gameObject.AddComponent<Text>();
            reward.packImageHolder = Ui.Panel(button, "GiftPack").gameObject;
            reward.packImage = Ui.Image(reward.packImageHolder.transform, "GiftPackImage");
            reward.noConnectionCalloutPrefab = Assets.noConnectionCallout;
        }

        /// <summary>Stretches a UI object over its parent.</summary>
        public static RectTransform Fill(Transform transform)
        {
            var rect = (RectTransform)transform;
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
            return rect;
        }

        // A row of pages from the left edge of its parent.
        static RectTransform Page(Transform transform, int count)
        {
            var rect = (RectTransform)transform;
            rect.anchorMin = rect.anchorMax = rect.pivot = new Vector2(0, 0.5f);
            return rect.Size(count * Width, Height);
        }

        /// <summary>A resource counter: its icon and amount (the Text named amount).</summary>
        public static ResourceCounter Counter(Component parent, string name, string amount, App.Store.Resource type)
        {
            var counter = Ui.Add<ResourceCounter>(parent, name);
            counter.gameObject.AddComponent<CanvasGroup>();
            counter.type = type;
            counter.icon = Ui.Image(counter, "Icon");
            counter.counter = Ui.Text(counter, amount);
            return counter;
        }
    }
}
