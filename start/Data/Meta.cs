// The hub's meta data: the achievements that the code's hooks move, with their rewards, and the daily
// missions beside the plain first one (start/Assets.cs).
// - Achievements: one for each of GameplayAchievements' and HubAchievements' fields (named after the field,
//   as the Gameplay and Hub scenes look them up), the watch-ads and daily-rewards ones, and the unit, level and
//   enemy ones (TowerType, HeroType, Level, EnemyType .achievements). Most are AchievementSteps of three steps
//   (the list shows three stars), each step with its GameReward (soft, hard or a pack); a few are one-shot.
//   Terms: Achievements/<title> and Achievements/<title>_desc.
// - The "no connection" callout prefab of the hub's widgets.
// - Missions: each a MissionAsset on a level with its MissionParameter (what its mission commands change: the
//   lives and resources, the enemies' health, speed and drop, more spawns, the wave delay, imposed towers),
//   open to a band of player levels (Workshop.GetPlayerLevel: 3 for a new player), and its reward.
using App;
using LorvaTor.Achievements;

namespace Start
{
    public static partial class Assets
    {
        /// <summary>The "no connection" callout that the hub's widgets spawn when the network is away.</summary>
        public static UI.ConnectionCallout noConnectionCallout;

        static partial void BuildMeta()
        {
            noConnectionCallout = Prefabs.New("NoConnectionCallout", typeof(UnityEngine.RectTransform), typeof(UnityEngine.CanvasGroup)).AddComponent<UI.ConnectionCallout>();
            noConnectionCallout.group = noConnectionCallout.GetComponent<UnityEngine.CanvasGroup>();
            Ui.Label(noConnectionCallout, "NoConnectionText", "no_connection");

            // Play (GameplayAchievements)
            Steps("callAllEarlyWaves", (3, Soft(50)), (10, Soft(100)), (30, Hard(10)));
            Steps("collectResources", (500, Soft(50)), (2000, Soft(150)), (10000, Hard(20)));
            Steps("winDailyMissions", (1, Hard(5)), (5, Hard(15)), (20, PackReward(2)));
            Steps("winGames", (1, Soft(100)), (10, Hard(10)), (50, PackReward(3)));
            Steps("advBaseballCreateCandy", (10, Soft(50)), (50, Soft(150)), (200, Hard(10)));
            Steps("advLightSlow", (30, Soft(50)), (120, Soft(150)), (600, Hard(10)));
            // Hub (HubAchievements, TapjoyIntegration, DailyReward)
            Steps("openXPacks", (1, Soft(50)), (10, Hard(10)), (50, PackReward(3)));
            Steps("getXDailyRewards", (1, Soft(50)), (7, Hard(10)), (30, PackReward(2)));
            watchAdsAchievement = Steps("watchAds", (1, Soft(50)), (10, Hard(5)), (50, Hard(20)));
            rewardsAchievement = Steps("dailyRewards", (3, Soft(100)), (10, Hard(10)), (30, PackReward(2)));

            // Units, levels and enemies
            var archer = towers.list[0];
            archer.achievements.kills = Steps("archerKills", (10, Soft(50)), (50, Soft(150)), (200, Hard(10)));
            archer.achievements.levelUp = One("archerLevelUp", Soft(50));
            towers.list[1].achievements.buildTotal = Steps("baseballBuild", (1, Soft(20)), (10, Soft(100)), (50, Hard(10)));
            var glue = towers.list.Find(t => t.id == "glue");
            if (glue != null) glue.achievements.enemyAffected = Steps("glueAffected", (10, Soft(50)), (50, Soft(150)), (200, Hard(10)));
            heroes.list[0].achievements = new HeroAchievements { kills = Steps("fighterKills", (10, Soft(50)), (50, Soft(150)), (200, Hard(10))) };
            enemies[0].GetComponent<Enemy>().type.achievements.killTotal = Steps("gruntKills", (20, Soft(50)), (100, Soft(150)), (500, Hard(10)));
            foreach (var level in levels)
                level.achievements = new LevelAchievements { winLevel = One("win_" + level.id, level == trainingLevel ? Soft(100) : PackReward(1)) };
            var last = levels[levels.Count - 1];
            last.achievements.passAllDifficulty = Steps("epic_" + last.id, (1, Soft(100)), (2, Hard(10)), (3, Hard(25)));
            last.achievements.passAllDifficulty.descriptionFillingType = Achievement.DescriptionFilling.EasyMediumHard;

            // Missions past the first: for stronger players, on each level
            missions.Add(Mission(2, levels[levels.Count - 1], Level.Difficulty.easy, 4, Soft(300), p =>
            {
                p.UseMissionResources = true;
                p.MissionResources = 150;
                p.ResourcesModifierType = MissionParameter.ResourcesModifierTypeEnum.REPLACE;
                p.UseHpModifier = true;
                p.Enemy_HpModifier = new StatModifier(0.5f, StatModifierMode.Percent, StatModifierTarget.Modified);
                p.UseWaveAddSpawns = true;
                p.WaveAdd_SpawnsToAdd = new System.Collections.Generic.List<WaveSpawn> { NewSpawn(1, "Lane1", null, 0) };
                p.UseImposedTowers = true;
                p.ImposedTowers = new System.Collections.Generic.List<TowerType> { towers.list[0], towers.list[1] };
            }));
            missions.Add(Mission(3, levels[0], Level.Difficulty.normal, 6, PackReward(2), p =>
            {
                p.UseSpeedModifier = true;
                p.Enemy_SpeedModifier = new StatModifier(0.3f, StatModifierMode.Percent, StatModifierTarget.Modified);
                p.UseDropModifier = true;
                p.Enemy_DropModifier = new StatModifier(1, StatModifierMode.Percent, StatModifierTarget.Modified);
                p.UseWaveDelayModifier = true;
                p.WaveDelayModifier_ModifierTarget = MissionParameter.ModifierTargetEnum.WAVE;
                p.WaveDelayModifier_NewDelay = 5;
            }));
        }

        static GameReward Soft(int value) => NewReward(GameReward.Categories.soft, value);
        static GameReward Hard(int value) => NewReward(GameReward.Categories.hard, value);
        static GameReward PackReward(int index) => NewReward(GameReward.Categories.pack, 1, packs[index]);

        static GameReward NewReward(GameReward.Categories category, float value, App.Pack pack = null) =>
            New<GameReward>("Reward_" + category + "_" + value + (pack != null ? "_" + pack.id : ""), reward =>
            {
                reward.category = category;
                reward.value = value;
                reward.pack = pack;
            });

        // A one-shot achievement (complete at progress 1) with its reward.
        static Achievement One(string id, GameReward reward) => Register(New<Achievement>(id, a =>
        {
            a.reward = reward;
            a.total = 1;
        }));

        // An achievement of three steps: the progress each one is reached at, and its reward.
        static AchievementSteps Steps(string id, params (float at, GameReward reward)[] steps) => Register(New<AchievementSteps>(id, a =>
        {
            foreach (var step in steps) a.steps.Add(new AchievementSteps.Step { at = step.at, reward = step.reward });
            a.descriptionFillingType = Achievement.DescriptionFilling.NextAmountToReach;
            a.InitSteps();
        }));

        static T Register<T>(T achievement) where T : Achievement
        {
            achievement.id = achievement.title = achievement.name;
            achievement.online.googlePlayId = achievement.name;
            achievements.achievements.Add(achievement);
            return achievement;
        }

        static MissionAsset Mission(int id, Level level, Level.Difficulty difficulty, int minPlayerLevel, GameReward reward, System.Action<MissionParameter> set) =>
            New<MissionAsset>("Mission_" + id, mission =>
            {
                var p = mission.Properties;
                p.MissionId = id;
                p.MissionTitle = "mission_" + id;
                p.MissionLevel = level;
                p.MissionDifficuty = difficulty;
                p.MissionMinPlayerLevel = minPlayerLevel;
                p.MissionMaxPlayerLevel = 100;
                p.Parameters = new MissionParameter();
                p.Parameters.Reset();
                set(p.Parameters);
                p.Reward = reward;
            });
    }
}
