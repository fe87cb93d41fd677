/*
 * Plays whole levels with player input (clicks, typed drags and pinches) and checks the numbers
 * the game keeps: resources, life, kills, time scale, camera zoom and position, wave index and
 * achievement progress. Play picks the second level on easy with the first four towers and the
 * requested number of heroes. It then changes to the Gameplay scene and waits until a Gameplay
 * object is found in PLAY state, leaving it in the gameplay field. CallWave and Foundation are
 * small input and lookup helpers that the tests combine with direct calls such as SpawnTower, End
 * and CallEarly.
 */
using System.Linq;
using App;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests.Jobs
{
    // A level, started as the Loadout starts it: the level, difficulty and loadout chosen, then Gameplay. The
    // tutorials are done, so none runs over it.
    public class GameplayJobs : StartTest
    {
        /// <summary>
        /// Set only inside the RunUntil condition of Play, so it holds the instance that reached
        /// PLAY.
        /// </summary>
        Gameplay gameplay;

        void Play(int heroes = 0)
        {
            RunUntilTitleReady();
            Main.tutorials.SetAllComplete();
            Main.data.level = Start.Assets.levels[1];
            Main.data.difficulty = Level.Difficulty.easy;
            Main.loadout.towers.Set(Start.Assets.towers.list.Take(4).ToList());
            Main.loadout.heroes.Set(Start.Assets.heroes.list.Take(heroes).ToList());
            Main.scenes.Change(Gameplay.SCENE, null, "Loading");
            // The assignment sits inside the condition so each pass both looks the object up and
            // tests its state. The && stops before state is read while no Gameplay exists yet.
            RunUntil(() => (gameplay = Object.FindObjectOfType<Gameplay>()) != null && gameplay.state == Gameplay.GameplayState.PLAY);
            Run(1);
        }

        // Two taps on the wave indicator: the first shows the tooltip, the second calls the wave
        void CallWave()
        {
            Click("WaveIndicator(Clone)");
            Run(0.5f);
            Click("WaveIndicator(Clone)");
        }

        /// <summary>
        /// GameObject.Find returns null for an unknown name, so a misspelt foundation fails here
        /// with a null reference.
        /// </summary>
        static TowerFoundation Foundation(string name) => GameObject.Find(name).GetComponent<TowerFoundation>();

        [Fact]
        public void WavesWalkTheLanesTowersFightPickupsAndTheEndOfTheLaneChangeResourcesAndLife()
        {
            Play();
            gameplay.SpawnTower(Foundation("TowerFoundation3"), Start.Assets.towers.list[0]);
            CallWave();

            // The test expects exactly one kill by the time the first pickup exists.
            RunUntil(() => Object.FindObjectOfType<ResourcePickup>() != null);
            Assert.Equal(1, gameplay.data.result.killCount);
            Type("drag Candy(Clone) 0 0");
            Run(1);
            // Worked numbers: 100 at the start, 90 once the tower stands, then plus the 3 that the
            // dragged candy gives, so 93.
            Assert.Equal(90 + 3, gameplay.resources);
            RunUntil(() => gameplay.life < 10);
            // The first drop below 10 must land on 9, so one enemy reaching the end of the lane
            // costs one life.
            Assert.Equal(9, gameplay.life);
            // Screen lines read as text, object name, colon, then the quoted value, so the HUD
            // counter must show the same 9.
            Assert.Contains("text LifeCounterText: \"9\"", Screen());

            Click("Pause");
            Run(1);
            // Pause sets the time scale to 0; Resume followed by SpeedButton is expected to give
            // 2.
            Assert.Equal(0, Time.timeScale);
            Click("Resume");
            Click("SpeedButton");
            Run(1);
            Assert.Equal(2, Time.timeScale);

            var zoom = Object.FindObjectOfType<CameraZoom>();
            var camera = Object.FindObjectOfType<CameraMovement>();
            float before = zoom.zoom;
            Type("pinch 2");
            Assert.True(zoom.zoom > before);
            Type("drag - 0 -300");
            // The vertical drag is expected to carry the camera to a negative z.
            Assert.True(camera.position.z < 0);
            Click("TowerFoundation3"); // the camera centres on a foundation near the edges
            Run(1);
            Assert.True(camera.transform.position.x < -5);
            gameplay.gameCamera.CenterOn(Foundation("TowerFoundation1").transform, 0); // zoomed all the way out
            Run(1);
            Assert.Equal(zoom.minimum, zoom.zoom);
        }

        [Fact]
        public void EveryCannonAbilityAndCloseCombatDamagesAnEnemyInRange()
        {
            RunUntilTitleReady();
            // Tower prefabs followed by hero prefabs, so each unit type gets one enemy of its own.
            var units = Start.Assets.towers.list.Select(t => t.prefab).Concat(Start.Assets.heroes.list.Select(h => h.prefab)).ToList();
            var enemies = units.Select((prefab, i) =>
            {
                // Pairs stand 20 apart along x, and each enemy is placed 1.2 in z from its own
                // unit.
                var unit = Object.Instantiate(prefab, new Vector3(20 * i, 0, 0), Quaternion.identity);
                var enemy = Object.Instantiate(Start.Assets.enemies[1], new Vector3(20 * i, 0, 1.2f), Quaternion.identity).GetComponent<Health>();
                // At 1000 health the enemy survives the run, so any value under 1000 shows a hit.
                // The enemy's name labels which pair failed.
                enemy.health.baseValue = 1000;
                return enemy;
            }).ToList();

            Run(3);
            Assert.All(enemies, enemy => Assert.True(enemy.Value < 1000, enemy.name));
        }

        [Fact]
        public void ATowerIsBuiltUpgradedAndSoldFromItsFoundationsMenuOrTheMissingResourcesShow()
        {
            Play();
            var foundation = Foundation("TowerFoundation1");
            // The background height is read before any menu opens, as the baseline for the row
            // check further down.
            var bg = Object.FindObjectOfType<UnitInfo>().bg.rectTransform;
            float height = bg.sizeDelta.y;
            // Item 1 builds, or upgrades once a tower stands; item 2 sells. Worked numbers: 100 at
            // the start, 90 after the build, 80 after the upgrade, and back to 100 after a sale
            // before the first wave.
            void Choose(int item)
            {
                Click("TowerFoundation1");
                Click("Item(Clone)#" + item); // selects it
                Click("Item(Clone)#" + item); // confirms it
                Run(0.5f);
            }

            Choose(1);
            Assert.Equal(Start.Assets.towers.list[0], foundation.tower.type);
            Assert.Equal(90, gameplay.resources);
            Choose(1);
            Assert.Equal(1, foundation.tower.level);
            Assert.Equal(80, gameplay.resources);
            Choose(2);
            Assert.True(foundation.tower == null);
            Assert.Equal(100, gameplay.resources); // all refunded before the first wave

            // 5 is under the 10 a build costs, so the foundation stays empty and the callout shows
            // the missing-resources term.
            gameplay.resources = 5;
            Choose(1);
            Assert.True(foundation.tower == null);
            Assert.Contains("text CalloutText: \"" + Term("hud_missing_resources") + "\"", Screen());

            // The upgrade's preview: each stat row of the unit's information has its name
            gameplay.resources = 100;
            // A tower is rebuilt, and item 1 is only selected, not confirmed, which shows the
            // upgrade's preview.
            Choose(1);
            Click("TowerFoundation1");
            Click("Item(Clone)#1");
            Run(0.5f);
            // Counts the indented stat lines by their object name, so the values and the titles
            // can be compared one to one.
            int Rows(string text) => Screen().Split('\n').Count(line => line.StartsWith("  text " + text + ":"));
            Assert.InRange(Rows("StatValue"), 5, 20);
            Assert.Equal(Rows("StatValue"), Rows("StatTitle"));
            // The background must be exactly 100 above the baseline, so showing the preview again
            // must not stack further rows.
            Assert.Equal(height + 100, bg.sizeDelta.y); // more than five stats take one more row, however often shown

            // The sale selected instead: the unit's information slides back from the preview's height
            var info = Object.FindObjectOfType<UnitInfo>().GetComponent<RectTransform>();
            float raised = info.anchoredPosition.y;
            Click("Item(Clone)#2");
            Run(0.5f);
            // Selecting the sale moves the panel down by 30 from its raised position, compared to
            // three decimal places.
            Assert.Equal(raised - 30, info.anchoredPosition.y, 3);
        }

        [Fact]
        public void AWaveCalledEarlyGivesItsBonus()
        {
            Play();
            CallWave();
            // Waits until the second wave (index 1) is under way before calling the next one
            // early.
            RunUntil(() => gameplay.waveSpawner.waveIndex == 1 && gameplay.waveSpawner.Progress() > 0);

            CallWave();
            Run(0.5f);
            // No tower was built and no pickup was dragged, so the gain over 100 is read as the
            // early-call bonus. It has to fall between 15 and 20.
            Assert.InRange(gameplay.resources - 100, 15, 20); // the bonus shrinks as the countdown runs
            Assert.Equal(2, gameplay.waveSpawner.waveIndex);
            Assert.Equal(1, gameplay.data.result.wavesCalledEarly);
        }

        // The towers built and kept count for their build achievement at the end, when two thirds of the waves came
        [Theory]
        [InlineData(1, false, 0)]
        [InlineData(3, true, 1)]
        public void TowersBuiltCountForTheirAchievementAtTheEndOfAGameThatReachedEnoughWaves(int waves, bool won, int built)
        {
            Play();
            var baseball = Start.Assets.towers.list[1];
            gameplay.SpawnTower(Foundation("TowerFoundation1"), baseball);
            gameplay.SpawnTower(Foundation("TowerFoundation2"), baseball);
            gameplay.SellTower(Foundation("TowerFoundation2"));
            // Two towers built and one sold, yet the build progress stays 0 until the game ends.
            Assert.Equal(0, baseball.achievements.buildTotal.Progress);

            // CallEarly(null) moves the wave index on one call at a time until it reaches the
            // requested count.
            while (gameplay.waveSpawner.waveIndex < waves)
            {
                gameplay.waveSpawner.CallEarly(null);
                Run(0.2f);
            }
            bool ended = false;
            gameplay.onEndComplete.AddListener(g => ended = true);
            gameplay.End(won);
            // A loss first opens WinChancePopup. Cancel refuses it, so the end runs through to
            // onEndComplete.
            if (!won) // the last chance refused
            {
                RunUntil(() => Top == "WinChancePopup");
                Run(3);
                Click("Cancel");
            }
            RunUntil(() => ended);
            // Worked cases: 1 wave and a loss leaves progress at 0; 3 waves and a win count 1, the
            // tower that still stands and not the sold one.
            Assert.Equal(built, baseball.achievements.buildTotal.Progress);
        }

        [Fact]
        public void ATappedHeroIsSentToTheTappedPath()
        {
            Play(heroes: 1);
            var hero = Object.FindObjectOfType<Hero>();
            var path = GameObject.Find("Path3").transform.position;

            // Zero-offset drags act as taps, first on the hero and then on Path3. The result's
            // teleport counter records the single move.
            Type("drag " + hero.name + " 0 0");
            Type("drag Path3 0 0");
            Run(4);
            Assert.Equal(1, gameplay.data.result.teleport);
            Assert.InRange(Vector3.Distance(hero.transform.position, path), 0, 1.5f);
        }

        // Its attack clip ends and it goes back to Idle, so it strikes again and follows the enemies in its range
        [Fact]
        public void AHeroFightsOnAndKillsTheEnemiesOfItsLane()
        {
            Play(heroes: 1);
            var hero = Object.FindObjectOfType<Hero>();
            Type("drag " + hero.name + " 0 0");
            Type("drag Path1 0 0");
            Run(2);
            CallWave();
            Run(30);
            // TryGetValue keeps a hero with no entry in unitKills from throwing; the test passes
            // only with at least one kill.
            Assert.True(gameplay.data.result.unitKills.TryGetValue(hero.type, out int kills) && kills > 0);
        }
    }
}
