// The game data: the ScriptableObject assets a Unity project holds, made in code in their plainest
// working form, afresh at each Boot. Build makes the store, the icons, the sound libraries and the mixer,
// the unit lists (empty, ready to fill), the tutorial types, then calls the hooks that other files of the
// start implement (a hook nobody implements is simply skipped):
//   BuildUnits  - towers and heroes (TowerType, HeroType with their prefabs): add them to towers.list and
//                 heroes.list, and the ones owned from the start to unlockAtStart;
//   (the packs are made here next, drawing from every tower and hero)
//   BuildLevels - levels and their waves: add them to levels, set trainingLevel (start/Data/Levels.cs);
//   (a first daily mission is made here next, on the last level)
//   BuildMeta   - achievements (into achievements.achievements, watchAdsAchievement, rewardsAchievement),
//                 more missions, and whatever else the hub's screens need.
// Make every asset with New, so that it is dropped at the next Build and gets the placeholder rule (blank
// sprites, clips, ... in the fields left empty); make prefabs with Prefabs.New. The scene builders read
// the fields below when their scene loads.
using System;
using System.Collections.Generic;
using System.Reflection;
using App;
using LorvaTor.Achievements;
using Sound;
using UnityEngine;
using UnityEngine.Audio;

namespace Start
{
    public static partial class Assets
    {
        static readonly List<ScriptableObject> made = new List<ScriptableObject>();

        // Store
        public static StoreProducts storeProducts;
        public static ResourceIcons resourceIcons;

        // Units
        public static TowerList towers;
        public static HeroList heroes;
        public static List<UnitType> unlockAtStart;
        public static List<BonusCost> towerBonusCosts, heroBonusCosts;

        // Packs
        public static List<Pack> packs;
        public static Pack loserPack, allSlotsFullPack;
        public static List<Pack> dailyRewardPacks;

        // Levels
        public static List<Level> levels;
        public static Level trainingLevel;

        // Meta
        public static List<TutorialType> tutorials;
        public static AchievementList achievements;
        public static Achievement watchAdsAchievement, rewardsAchievement;
        public static List<MissionAsset> missions;

        // Sound
        public static InteractionLib interaction;
        public static CombatLib combat;
        public static MusicLib music;
        public static AudioMixer mixer;

        static partial void BuildUnits();
        static partial void BuildLevels();
        static partial void BuildMeta();

        public static void Build()
        {
            foreach (var asset in made) if (asset != null) UnityEngine.Object.DestroyImmediate(asset);
            made.Clear();
            Prefabs.Reset();

            BuildSound();
            BuildStore();
            towers = New<TowerList>("TowerList");
            heroes = New<HeroList>("HeroList");
            unlockAtStart = new List<UnitType>();
            towerBonusCosts = Costs((2, 100), (4, 250), (8, 600), (16, 1200));
            heroBonusCosts = Costs((2, 150), (4, 400), (8, 900), (16, 1800));
            levels = new List<Level>();
            trainingLevel = null;
            achievements = New<AchievementList>("Achievements");
            watchAdsAchievement = rewardsAchievement = null;
            missions = new List<MissionAsset>();
            BuildTutorials();

            BuildUnits();
            BuildPacks();
            BuildLevels();
            missions.Add(New<MissionAsset>("Mission_1", Mission));
            BuildMeta();

            foreach (var asset in made) Placeholders.Fill(asset);
            Placeholders.Fill(Prefabs.root);
        }

        /// <summary>A new data asset of that name; init sets its fields.</summary>
        public static T New<T>(string name, Action<T> init = null) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            init?.Invoke(asset);
            made.Add(asset);
            return asset;
        }

        /// <summary>The tutorial type run by the TutorialState class of that name.</summary>
        public static TutorialType Tutorial(string stateClass) => tutorials.Find(t => t.name == stateClass);

        /// <summary>A blank sound of that length (the art and sounds are not on this machine).</summary>
        public static AudioClip Clip(string name, float seconds = 1) => AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);

        /// <summary>Sets a [SerializeField] private field, as the inspector does.</summary>
        public static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

        static List<BonusCost> Costs(params (int items, int soft)[] costs) =>
            new List<BonusCost>(Array.ConvertAll(costs, c => new BonusCost { items = c.items, soft = c.soft }));

        static void BuildSound()
        {
            interaction = New<InteractionLib>("InteractionLib", lib =>
            {
                lib.confirmSound = Clip("confirm", 0.3f);
                lib.buttonClickSound = Clip("button_click", 0.2f);
                lib.buttonErrorSound = Clip("button_error", 0.3f);
                lib.dropSound = Clip("drop", 0.5f);
                lib.recycleSound = Clip("recycle", 0.5f);
                lib.upgradeSound = Clip("upgrade", 0.8f);
                lib.upgradeHQSound = Clip("upgrade_hq", 1f);
            });
            combat = New<CombatLib>("CombatLib", lib =>
            {
                lib.drop = Clip("tower_drop", 0.5f);
                lib.recycle = Clip("tower_recycle", 0.5f);
                lib.upgrade = Clip("tower_upgrade", 0.8f);
                lib.projectileLaunch = new[] { Clip("launch", 0.3f) };
                lib.projectileHit = new[] { Clip("hit", 0.3f) };
            });
            music = New<MusicLib>("MusicLib", lib =>
            {
                lib.title = Clip("music_title", 60);
                lib.gameplay = Clip("music_gameplay", 90);
                lib.combat = Clip("music_combat", 90);
            });
            mixer = new AudioMixer { name = "Mixer" };
            mixer.SetFloat(GameSound.TRACK_SFX, 0);
            mixer.SetFloat(GameSound.TRACK_MUSIC, 0);
        }

        // The shop: packs for hard currency, hard currency for money (the billing stand-in answers unpaid)
        // or for a video, soft currency for hard currency. Each item's id is its term.
        static void BuildStore()
        {
            resourceIcons = New<ResourceIcons>("ResourceIcons");
            storeProducts = New<StoreProducts>("StoreProducts");
            var video = Item("hard_video", Store.Currency.video, 0, Store.Resource.hard, 5, 0);
            for (int i = 0; i < 3; i++)
            {
                var hard = Item("hard_" + (i + 1), Store.Currency.money, new[] { 0.99f, 4.99f, 9.99f }[i], Store.Resource.hard, new[] { 100, 550, 1200 }[i], i);
                hard.productId = AppInfo.NAMESPACE + ".hard_" + (i + 1);
                storeProducts.hard.Add(hard);
                storeProducts.soft.Add(Item("soft_" + (i + 1), Store.Currency.hard, new[] { 20, 50, 100 }[i], Store.Resource.soft, new[] { 500, 1500, 3500 }[i], i));
            }
            storeProducts.hardWithVideo.Add(video);
            storeProducts.hardWithVideo.AddRange(storeProducts.hard);
        }

        static StoreItem Item(string id, Store.Currency input, float price, Store.Resource output, int value, int index) =>
            New<StoreItem>("store_" + id, item =>
            {
                item.id = "store_" + id;
                item.input = input;
                item.output = output;
                item.index = index;
                Set(item, "price", price);
                Set(item, "value", value);
            });

        // MissionManager draws the daily mission among these (the first one whatever the player's level).
        static void Mission(MissionAsset mission)
        {
            var p = mission.Properties;
            p.MissionId = 1;
            p.MissionTitle = "mission_1";
            p.MissionLevel = levels[levels.Count - 1];
            p.MissionDifficuty = Level.Difficulty.normal;
            p.MissionMaxPlayerLevel = 100;
            p.Parameters = new MissionParameter { UseMissionLives = true, MissionLives = 1, LivesModifierType = MissionParameter.ResourcesModifierTypeEnum.REPLACE };
            p.Reward = New<GameReward>("Mission_1_reward", reward => { reward.category = GameReward.Categories.hard; reward.value = 10; });
        }

        // Four pack kinds by PackManager's index (GameRewards' win sequence draws 1 to 3): small, medium,
        // large and epic, each with a filler per tier; the bigger ones are sold in the shop.
        static void BuildPacks()
        {
            var pool = new List<PackFiller.Selection>();
            foreach (var tower in towers.list) pool.Add(new PackFiller.Selection(tower, 3));
            foreach (var hero in heroes.list) pool.Add(new PackFiller.Selection(hero, 1));

            packs = new List<Pack>();
            string[] ids = { "small", "medium", "large", "epic" };
            for (int p = 0; p < ids.Length; p++)
            {
                int size = p + 1;
                var pack = New<Pack>("Pack_" + ids[p], it =>
                {
                    it.id = ids[p];
                    it.unlockMinutes = new[] { 5, 30, 120, 240 }[p];
                    it.alwaysBestTier = p == 3;
                    for (int tier = 1; tier <= 3; tier++)
                        it.fillers.Add(new PackFiller
                        {
                            minSoft = 20 * size * tier, maxSoft = 40 * size * tier,
                            minHard = p >= 2 ? tier : 0, maxHard = p >= 2 ? 3 * tier : 0,
                            minItems = size * tier, maxItems = 2 * size * tier,
                            itemPool = new List<PackFiller.Selection>(pool),
                        });
                });
                packs.Add(pack);
                // Every pack has its store item (hard currency): a slot's speed-up is paid through it.
                pack.storeItem = Item("pack_" + ids[p], Store.Currency.hard, new[] { 0, 30, 80, 150 }[p], Store.Resource.pack, 1, p - 1);
                pack.storeItem.packRef = pack;
                if (p > 0) storeProducts.packs.Add(pack.storeItem);
            }
            loserPack = allSlotsFullPack = packs[0];
            dailyRewardPacks = new List<Pack> { packs[0], packs[1] };
        }
    }
}
