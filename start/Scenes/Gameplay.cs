// The Gameplay scene, as the scene held it: the Gameplay controller (it loads the level scene, then the Hud)
// with its end, speed and achievements parts and the WaveSpawner, under which the enemies walk; the
// GameplayTutorials that start the training, hero, aura and level-up tutorials; and a small menu with the
// Pause and Resume buttons wired to Gameplay.Pause and Gameplay.Resume. The Gameplay root has no canvas, so
// the enemies and pickups under it are world objects that the player taps.
using App;
using LorvaTor.Achievements;
using UnityEngine;

namespace Start
{
    static class GameplayScene
    {
        [Scene(Gameplay.SCENE)]
        static void Build()
        {
            var go = new GameObject(Gameplay.SCENE);
            var gameplay = go.AddComponent<Gameplay>();
            gameplay.hasOperations = true;
            gameplay.gameMusic = Assets.music.gameplay;
            gameplay.speed = go.AddComponent<GameplaySpeed>();
            go.AddComponent<GameplayEnd>();
            var achievements = go.AddComponent<GameplayAchievements>();
            achievements.callAllEarlyWaves = Achievement(nameof(achievements.callAllEarlyWaves));
            achievements.collectResources = Achievement(nameof(achievements.collectResources));
            achievements.winDailyMissions = Achievement(nameof(achievements.winDailyMissions));
            achievements.winGames = Achievement(nameof(achievements.winGames));
            achievements.advBaseballCreateCandy = Achievement(nameof(achievements.advBaseballCreateCandy));
            achievements.advLightSlow = Achievement(nameof(achievements.advLightSlow));

            var spawner = gameplay.waveSpawner = new GameObject("WaveSpawner").AddComponent<WaveSpawner>();
            spawner.transform.SetParent(go.transform, false);
            spawner.timeWaveReady = 8;

            var tutorials = new GameObject("GameplayTutorials").AddComponent<GameplayTutorials>();
            tutorials.gameplay = gameplay;
            tutorials.trainingLevel = Assets.trainingLevel;
            tutorials.firstLevel = Assets.levels.Find(level => level != Assets.trainingLevel);
            tutorials.trainingTutorial = Assets.Tutorial("TrainingTutorial");
            tutorials.heroTutorial = Assets.Tutorial("HeroTutorial");
            tutorials.auraTutorial = Assets.Tutorial("AuraTutorial");
            tutorials.levelUpTutorial = Assets.Tutorial("LevelUpTutorial");

            var menu = new GameObject("GameplayMenu", typeof(RectTransform)).AddComponent<Canvas>();
            Ui.Button(menu, "Pause", gameplay.Pause, "hud_pause");
            Ui.Button(menu, "Resume", gameplay.Resume, "hud_resume");
        }

        // The achievement of that id (or asset name) among the game's achievements (none when the data has none)
        static Achievement Achievement(string id) => Assets.achievements.achievements.Find(a => a != null && (a.id == id || a.name == id));
    }
}
