/*
 * Advances achievements from events during a level. Start injects Gameplay and MissionManager,
 * subscribes to gameplay events and to static ability events, and then seeds per-tower counters
 * for each non-null loadout tower, either at once or when the loadout finishes loading. Kills
 * credit the killer's and the victim's achievements immediately. Builds, sells, upgrades and
 * enemies affected by abilities are counted per tower type during the level. OnEndComplete then
 * applies the win-based achievements, the resources collected and, if enough waves were passed,
 * the net built-tower counts. OnDestroy unsubscribes from the four static ability events.
 */
using System.Collections.Generic;
using UnityEngine;
using LorvaTor.Achievements;
using LorvaTor.Injection;

namespace App
{
    public class GameplayAchievements : MonoBehaviour
    {
        public Achievement callAllEarlyWaves;
        public Achievement collectResources;
        public Achievement winDailyMissions;
        public Achievement winGames;
        public Achievement advBaseballCreateCandy;
        public Achievement advLightSlow;
        [Inject(false)]
        private Gameplay gameplay;
        [Inject(false)]
        private MissionManager missionsManager;
        /// <summary>
        /// wavesCompletedRatio is the share of waves that must be exceeded before build counts are
        /// credited at level end.
        /// </summary>
        [Header("Tower built cumulatively:")]
        [Header("Players progress through the achievement if they won at least: ")]
        public float wavesCompletedRatio = 0.66f;
        /// <summary>
        /// Keyed by loadout tower type and filled in OnLoadoutLoaded. Handlers ignore tower types
        /// that have no entry.
        /// </summary>
        Dictionary<TowerType, int> towerBuilt = new Dictionary<TowerType, int>();
        Dictionary<TowerType, int> towerUpgraded = new Dictionary<TowerType, int>();
        /// <summary>
        /// Enemies already counted per tower type, so each enemy advances a tower type's
        /// enemyAffected achievement at most once.
        /// </summary>
        Dictionary<TowerType, List<Enemy>> enemyAffected = new Dictionary<TowerType, List<Enemy>>();
        
        private void OnDestroy() 
        {
            LaneFollowerSpeedChanger.onEnemyApply.RemoveListener(OnEnemyApply);
            HealthChangerOverTime.onEnemyApply.RemoveListener(OnEnemyApply);
            BaseballAdvancedCannonAbility.onCandyCreated.RemoveListener(OnAdvBaseballCreateCandy);
            LightAdvancedCannonAbility.onSlowEnd.RemoveListener(OnAdvLightSlowEnd);
        }

        private void Start()
        {
            Injector.Inject(this);
            gameplay.onEnemyDeath.AddListener(OnEnemyDeath);
            gameplay.onEndComplete.AddListener(OnEndComplete);
            gameplay.onBuildTower.AddListener(OnBuildTower);
            gameplay.onSellTower.AddListener(OnSellTower);
            gameplay.onUpgradeTowerLevel.AddListener(OnUpgradeTower);

            // Advanced Cannon Ability
            LaneFollowerSpeedChanger.onEnemyApply.AddListener(OnEnemyApply);
            HealthChangerOverTime.onEnemyApply.AddListener(OnEnemyApply);
            LightAdvancedCannonAbility.onSlowEnd.AddListener(OnAdvLightSlowEnd);
            BaseballAdvancedCannonAbility.onCandyCreated.AddListener(OnAdvBaseballCreateCandy);

            // Seeds the counters now if the loadout is ready; otherwise waits for its onLoad
            // event.
            if(gameplay.loadout.isLoaded) 
            {
                OnLoadoutLoaded();
            } 
            else 
            {
                gameplay.loadout.onLoad.AddListener(OnLoadoutLoaded);
            }
        }

        private void OnLoadoutLoaded() {
            int count = Loadout.towerCount;
            for(int i = 0; i < count; i++) {
                TowerType towerType = gameplay.loadout.towers[i];
                if(towerType == null) {
                    continue;
                }

                // Dictionary.Add requires each tower type to fill only one loadout slot.
                towerBuilt.Add(towerType, 0);
                towerUpgraded.Add(towerType, 0);
                enemyAffected.Add(towerType, new List<Enemy>());
            }
        }

        /// <summary>
        /// from is the source of the kill. A Tower credits its type's kill achievement; otherwise a
        /// Hero credits its type's. If both components are present, the Tower wins.
        /// </summary>
        private void OnEnemyDeath(Health health, Transform from = null) 
        {
            if(from != null) {
                Tower tower = from.GetComponent<Tower>();
                Hero hero = from.GetComponent<Hero>();
                if(tower != null) {
                    if(tower.type.achievements.kills != null) {
                        tower.type.achievements.kills.Increment(1);
                    }
                } else if(hero != null && hero.type.achievements.kills != null) {
                    hero.type.achievements.kills.Increment(1);
                }
            }

            // Separately, the dead enemy's own type advances its killTotal.
            if(health != null) 
            {
                Enemy enemy = health.GetComponent<Enemy>();
                if(enemy != null) 
                {
                    Achievement killTotal = enemy.type.achievements.killTotal;
                    if(killTotal != null) 
                    {
                        killTotal.Increment(1);
                    }
                }
            }
        }

        private void OnEndComplete(Gameplay gameplay)
        {
            GameResult result = gameplay.data.result;
            if(result.won) {
                // Adds the number of waves called early this level, and stops once the achievement
                // is complete.
                if(!callAllEarlyWaves.IsComplete()) 
                {
                    callAllEarlyWaves.Increment(result.wavesCalledEarly);
                }

                Achievement winLevel = gameplay.currentLevel.achievements.winLevel;
                if(winLevel != null && !winLevel.IsComplete()) 
                {
                    gameplay.currentLevel.achievements.winLevel.Complete();
                }

                if (winDailyMissions != null && missionsManager.CurrentMission != null)
                {
                    winDailyMissions.Increment();
                }

                // Progress becomes the 1-based index of the highest of the first three
                // difficulties with at least 3 stars. Stars of [3,1,3] give 3 and [3,2,0] give 1.
                // No qualifying difficulty leaves progress untouched.
                AchievementSteps epicMission = gameplay.currentLevel.achievements.passAllDifficulty;
                if(epicMission != null)
                {
                    float progress = 0;
                    for(int i = 0; i < 3; i++) 
                    {
                        if(gameplay.currentLevel.difficulties[i].stars >= 3)
                        {
                            progress = i + 1;
                        }
                    }
                    
                    if(progress > 0) 
                    {
                        epicMission.SetProgress(progress);
                    }
                }
                
                if (winGames != null)
                {
                    winGames.Increment();
                }
            }

            if(collectResources != null) 
            {
                // Only resources beyond the starting amount count. A total of 750 with a start of
                // 200 gives 550, and a negative result is clamped to 0.
                float resourceCollected = result.resourcesTotal - gameplay.difficultyParameters.resources;
                if(resourceCollected < 0) 
                {
                    resourceCollected = 0;
                }
                collectResources.Increment(resourceCollected);
            }

            float wavesCount = gameplay.difficultyParameters.waves.waves.Length;
            float wavesCompleted = result.waves;

            // The comparison is strict: with 10 waves and a ratio of 0.66, 7 completed (0.7)
            // passes and 6 (0.6) does not.
            if(wavesCompleted / wavesCount > wavesCompletedRatio) {
                int count = Loadout.towerCount;
                for(int i = 0; i < count; i++) {
                    TowerType towerType = gameplay.loadout.towers[i];
                    if(towerType == null || !towerBuilt.ContainsKey(towerType))
                    {
                        continue;
                    }
                    if(towerType.achievements.buildTotal != null) {
                        // Credits the net number built this level, meaning builds minus sells.
                        towerType.achievements.buildTotal.Increment(towerBuilt[towerType]);
                    }
                }
            }
        }

        private void OnBuildTower(TowerType type) {
            if(!towerBuilt.ContainsKey(type)) {
                return;
            }
            towerBuilt[type]++;
        }

        private void OnSellTower(TowerType type) {
            if(!towerBuilt.ContainsKey(type)) {
                return;
            }
            towerBuilt[type]--;
        }

        /// <summary>
        /// Counts upgrades of this type during the level. levelUp progress is only ever raised: a
        /// progress of 4 is unchanged by a third upgrade.
        /// </summary>
        private void OnUpgradeTower(TowerType type) {
            if(!towerUpgraded.ContainsKey(type)) {
                return;
            }
            towerUpgraded[type] ++;
            Achievement levelUp = type.achievements.levelUp;
            int levels = towerUpgraded[type];
            if(levelUp != null && levels > levelUp.Progress) 
            {
                levelUp.SetProgress(levels);
            }
        }

#region Advanced Cannon Ability
        /// <summary>
        /// Shared by the slow and damage-over-time events, and acts only when both transforms carry
        /// Tower and Enemy components.
        /// </summary>
        private void OnEnemyApply(Transform enemySource, Transform towerSource) {
            if(enemySource == null || towerSource == null) {
                return;
            }

            Tower tower = towerSource.GetComponent<Tower>();
            Enemy enemy = enemySource.GetComponent<Enemy>();
            if(tower == null || enemy == null) {
                return;
            }

            TowerType type = tower.type;
            if(type.achievements.enemyAffected == null) {
                return;
            }
            
            // The list for this tower type, seeded from the loadout.
            List<Enemy> enemyAffected_ = enemyAffected[type];
            if(enemyAffected_.Contains(enemy)) {
                return;
            }

            type.achievements.enemyAffected.Increment(1);
            enemyAffected_.Add(enemy);
        }

        /// <summary>
        /// The candy amount is added to the achievement as it arrives.
        /// </summary>
        private void OnAdvBaseballCreateCandy(int amount) 
        {
            if(advBaseballCreateCandy != null) {
                advBaseballCreateCandy.Increment(amount);
            }
        }

        /// <summary>
        /// The slow duration is added as progress, so the achievement accumulates total slow time.
        /// </summary>
        private void OnAdvLightSlowEnd(float duration) 
        {
            if(advLightSlow != null) {
                advLightSlow.Increment(duration);
            }
        }
#endregion
    }
}
