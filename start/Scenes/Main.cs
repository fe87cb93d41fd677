// The Main scene, as the scene held it: one object with Main and every service Main.Awake binds (the
// services that look for each other by GetComponent sit beside them: GameRewards by AchievementManager,
// DeviceControls by Main, the SaveProviders by SaveController, the Tapjoy parts by TapjoyIntegration), the
// terms' LanguageSource, the data each service references, and the animation curves' holder.
using App;
using I2.Loc;
using LorvaTor;
using LorvaTor.Achievements;
using Sound;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Start
{
    static class MainScene
    {
        [Scene("Main")]
        static void Build()
        {
            // Every service below is added as a component of this one GameObject, so components
            // added without a field on main (PlayServices, the save providers, DeviceControls) are
            // still reachable from their neighbours.
            var go = new GameObject("Main");
            var main = go.AddComponent<App.Main>();
            var terms = go.AddComponent<LanguageSource>();
            // The terms are loaded into this LanguageSource right away; the same instance becomes
            // the localization's source further down.
            terms.Load(Game.TermsPath);

            main.events = go.AddComponent<EventSystem>();
            main.pools = go.AddComponent<FastPoolManager>();
            main.saveManager = go.AddComponent<SaveManager>();
            main.scenes = go.AddComponent<LorvaTor.Scenes>();

            main.achievements = go.AddComponent<AchievementManager>();
            main.achievements.achievements = Assets.achievements;
            var rewards = go.AddComponent<GameRewards>();
            rewards.loserPack = Assets.loserPack;
            rewards.allSlotsFullPack = Assets.allSlotsFullPack;
            main.time = go.AddComponent<TimeManager>();
            main.timers = go.AddComponent<Timers>();

            main.social = go.AddComponent<GameSocial>();
            go.AddComponent<PlayServices>();
            // The AchievementsSocial component gets no field on main; its member named
            // resolveAchievementsOnLoad is set to true through Assets.Set instead of a direct
            // assignment.
            Assets.Set(go.AddComponent<AchievementsSocial>(), "resolveAchievementsOnLoad", true);
            main.analytics = go.AddComponent<GameAnalytics>();
            main.localization = go.AddComponent<App.Localization>();
            main.localization.source = terms;
            main.notifications = go.AddComponent<Notification>();
            main.tapjoyIntegration = go.AddComponent<TapjoyIntegration>();
            // The chained assignment stores one TapjoyPlacements instance in both
            // main.tapjoyPlacements and tapjoyIntegration.placements, so both refer to the same
            // component.
            main.tapjoyPlacements = main.tapjoyIntegration.placements = go.AddComponent<TapjoyPlacements>();
            main.tapjoyPlacements.connectionCalloutPrefab = Assets.noConnectionCallout;
            main.tapjoyIntegration.currency = go.AddComponent<TapjoyCurrency>();
            main.tapjoyIntegration.trackPurchase = go.AddComponent<TapjoyTrackPurchase>();
            main.tapjoyIntegration.adsLimiter = go.AddComponent<TapjoyAdsLimiter>();
            main.tapjoyIntegration.watchAdsAchievement = Assets.watchAdsAchievement;
            main.facebookIntegration = go.AddComponent<FacebookIntegration>();

            main.saveController = go.AddComponent<SaveController>();
            // Four save providers are added, each given only a description string and no field on
            // main.
            go.AddComponent<SaveProviderFile>().description = "save_provider_device";
            go.AddComponent<SaveProviderGoogleCloud>().description = "save_provider_google";
            go.AddComponent<SaveProviderAppleCloud>().description = "save_provider_icloud";
            go.AddComponent<SaveProviderEditorCloud>().description = "save_provider_editor";

            main.data = go.AddComponent<GameData>();
            main.packs = go.AddComponent<PackManager>();
            main.packs.packs = Assets.packs;
            main.loadout = go.AddComponent<Loadout>();
            // Loadout and Workshop are given the same Assets.towers and Assets.heroes references.
            main.loadout.allTowers = Assets.towers;
            main.loadout.allHeroes = Assets.heroes;
            main.wallet = go.AddComponent<Wallet>();
            main.store = go.AddComponent<Store>();
            main.store.items = Assets.storeProducts;
            main.store.icons = Assets.resourceIcons;

            main.sound = go.AddComponent<GameSound>();
            main.sound.lib = Assets.interaction;
            main.sound.combat = Assets.combat;
            main.sound.music = Assets.music;
            main.sound.mixer = Assets.mixer;
            // The two AudioSources sit on their own child objects. SetParent with false keeps
            // their local transform, so they end up at the Main object's position.
            main.sound.sfxDefaultSource = new GameObject("SfxSource").AddComponent<AudioSource>();
            main.sound.musicSource = new GameObject("MusicSource").AddComponent<AudioSource>();
            main.sound.sfxDefaultSource.transform.SetParent(go.transform, false);
            main.sound.musicSource.transform.SetParent(go.transform, false);

            main.workshop = go.AddComponent<Workshop>();
            main.workshop.towers = Assets.towers;
            main.workshop.heroes = Assets.heroes;
            // ToArray copies the entries into a new array. Later changes to Assets.unlockAtStart
            // (or Assets.levels below) do not reach the workshop or the level manager.
            main.workshop.unlockAtStart = Assets.unlockAtStart.ToArray();
            main.workshop.towerBonusCosts = Assets.towerBonusCosts;
            main.workshop.heroBonusCosts = Assets.heroBonusCosts;
            main.levelManager = go.AddComponent<LevelManager>();
            main.levelManager.levels = Assets.levels.ToArray();
            main.dailyRewardManager = go.AddComponent<DailyRewardManager>();
            main.dailyRewardManager.packs = Assets.dailyRewardPacks;
            main.dailyRewardManager.rewardsAchievement = Assets.rewardsAchievement;
            // Both managers get the level count as notBeforeLevel; with ten entries in
            // Assets.levels, each receives 10.
            main.dailyRewardManager.notBeforeLevel = Assets.levels.Count;
            main.missionManager = go.AddComponent<MissionManager>();
            main.missionManager.missions = Assets.missions;
            main.missionManager.notBeforeLevel = Assets.levels.Count;
            main.tutorials = go.AddComponent<TutorialManager>();
            main.tutorials.types = Assets.tutorials;
            // DeviceControls is added last and kept in no field on main.
            go.AddComponent<DeviceControls>();

            // AnimationsSetup is created on a separate GameObject that is never parented to Main,
            // so it stays a root object of the scene.
            new GameObject("AnimationsSetup").AddComponent<AnimationsSetup>();
        }
    }
}
