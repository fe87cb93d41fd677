/*
 * Chooses which hub tutorial to run and hosts it. Once all hub sections and then the tutorial data
 * are loaded, it listens for section changes, and for bonus upgrades while workshop tutorials
 * remain. It also checks the current section at once. Each check launches at most one tutorial: it
 * pushes the tutorial scene, runs the matching TutorialState in it and removes the scene when that
 * state finishes exiting. The object destroys itself at start when no hub tutorial is left.
 */
using System.Collections.Generic;
using DelayedCall = DG.Tweening.TweenCallback;
using LorvaTor;
using LorvaTor.Injection;
using UI;
using UnityEngine;
using UnityEngine.Events;

namespace App
{
    public class HubTutorials : MonoBehaviour
    {
        public const string SCENE = "HubTutorials";

        /// <summary>
        /// Each field identifies one tutorial; its isComplete flag drives HasTutorial,
        /// HasWorkshopTutorial and the choice made in OnSectionChange.
        /// </summary>
        public TutorialType packTutorial;
        public TutorialType achievementTutorial;
        public TutorialType workshopTutorial;
        public TutorialType upgradeHero;
        public TutorialType upgradeTower;
        public TutorialType upgradeAbility;
        public TutorialType dailyRewardTutorial;
        public TutorialType missionTutorial;
        public TutorialType levelSelectTutorial;

        [Inject(false)] private TutorialManager tutorials;
        [Inject(false)] private Scenes scenes;
        [Inject(false)] private Workshop workshop;

        /// <summary>
        /// The tutorial now running, set in the Push callback and cleared in OnCompleteCurrent;
        /// while it is set no other tutorial launches.
        /// </summary>
        TutorialState current;
        /// <summary>
        /// Set by any launch and never cleared; OnTutorialsLoaded reads it to decide whether it
        /// must unlock the hub itself.
        /// </summary>
        bool tutorialLaunched;
        // A menu tap raises onSectionChange twice (SetCurrentSection, then the snap's page change): no second
        // launch while the tutorial scene of the first is loading.
        bool launching;

        void Start()
        {
            // Fills the injected fields before the loading chain and the listeners below use them.
            Injector.Inject(this);

            if (!HasTutorial())
            {
                Destroy(gameObject);
                return;
            }

            Hub.main.WhenAllSectionLoaded(OnHubLoaded);
        }

        void OnHubLoaded()
        {
            // The waits are chained, hub sections first and then tutorial data, so no listener is
            // attached before both are ready.
            tutorials.WhenLoaded(OnTutorialsLoaded);
        }

        void OnTutorialsLoaded()
        {
            if (HasWorkshopTutorial())
            {
                workshop.onBonusUpgraded.AddListener(OnWorkshopUpgrade);
            }

            Hub.main.onSectionChange.AddListener(OnSectionChange);
            // Checks the section already showing, because no change event will fire for it.
            OnSectionChange(Hub.main.currentSection);

            // If the first check launched nothing, the hub is unlocked here; otherwise the Push
            // callback in LaunchTutorial unlocks it.
            if (!tutorialLaunched)
                Hub.main.Lock(false);
        }

        void OnDestroy()
        {
            workshop.onBonusUpgraded.RemoveListener(OnWorkshopUpgrade);
        }

        void OnSectionChange(HubSection section)
        {
            if (current != null || launching)
                return;

            // Checks run in priority order: the pack tutorial first on any section, then
            // section-bound ones, then the online-only ones. For example, entering Achievements
            // while the pack tutorial is incomplete launches the pack tutorial, and the
            // achievement tutorial waits for a later change.
            if (!packTutorial.isComplete)
            {
                LaunchTutorial<PackTutorial>(packTutorial);
            }
            else if (!achievementTutorial.isComplete && section is Achievements)
            {
                LaunchTutorial<AchievementTutorial>(achievementTutorial);
            }
            else if (HasWorkshopTutorial() && section is WorkshopScene)
            {
                if (!workshopTutorial.isComplete)
                {
                    LaunchTutorial<WorkshopTutorial>(workshopTutorial);
                }
                else
                {
                    // The hero and tower upgrade tutorials exclude each other. Either one runs
                    // only while both are incomplete, and the type of the first upgradeable unit
                    // picks which. If the unit is neither type, nothing launches.
                    var unit = workshop.GetFirstUpgradeable();
                    if (!upgradeHero.isComplete && !upgradeTower.isComplete && unit is HeroType)
                    {
                        LaunchTutorial<UpgradeHeroTutorial>(upgradeHero);
                    }
                    else if (!upgradeTower.isComplete && !upgradeHero.isComplete && unit is TowerType)
                    {
                        LaunchTutorial<UpgradeTowerTutorial>(upgradeTower);
                    }
                }
            }
            else if (!levelSelectTutorial.isComplete && section is LevelSelect)
            {
                LaunchTutorial<LevelSelectTutorial>(levelSelectTutorial);
            }
            else if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                if (!dailyRewardTutorial.isComplete && Hub.main.dailyRewards.isAvailable)
                {
                    LaunchTutorial<DailyRewardTutorial>(dailyRewardTutorial);
                }
                else if (!missionTutorial.isComplete && Hub.main.dailyMission.isAvailable)
                {
                    LaunchTutorial<MissionTutorial>(missionTutorial);
                }
            }
        }

        void OnWorkshopUpgrade(UnitType unit)
        {
            // A hero bonus upgrade launches the ability tutorial once that hero's state is at
            // level 2 or more. For example, a hero at level 2 triggers it, and a hero at level 1
            // does not.
            if (current == null && !launching && !upgradeAbility.isComplete && unit is HeroType && workshop.UpdateState(unit as HeroType).level >= 2)
            {
                LaunchTutorial<UpgradeAbilityTutorial>(upgradeAbility);
            }
        }

        /// <summary>
        /// True while any hub tutorial is incomplete; the four workshop tutorials count through
        /// HasWorkshopTutorial.
        /// </summary>
        bool HasTutorial()
        {
            if (!packTutorial.isComplete)
                return true;

            if (!achievementTutorial.isComplete)
                return true;

            if (HasWorkshopTutorial())
                return true;

            if (!levelSelectTutorial.isComplete)
                return true;

            if (!dailyRewardTutorial.isComplete)
                return true;

            if (!missionTutorial.isComplete)
                return true;

            return false;
        }

        bool HasWorkshopTutorial()
        {
            if (!upgradeHero.isComplete)
                return true;

            if (!upgradeTower.isComplete)
                return true;

            if (!upgradeAbility.isComplete)
                return true;

            if (!workshopTutorial.isComplete)
                return true;

            return false;
        }

        void LaunchTutorial<T>(TutorialType tutorial) where T : TutorialState
        {
            // The hub is locked while the scene loads, and launching stays set until the callback,
            // so section changes in between are ignored.
            tutorialLaunched = true;
            launching = true;
            if (Hub.main != null)
                Hub.main.Lock(true);

            scenes.Push(SCENE, result =>
            {
                launching = false;
                if (Hub.main != null)
                    Hub.main.Lock(false);

                // If Run gives no state, the pushed scene is removed at once and current stays
                // null, so a later section change can launch again.
                current = tutorials.Run<T>();
                if (current != null)
                {
                    current.onExitComplete += OnCompleteCurrent;
                }
                else
                {
                    scenes.Remove(SCENE);
                }
            });
        }

        void OnCompleteCurrent(TutorialState tutorial)
        {
            // Finishing either upgrade tutorial marks both complete, which matches the either-or
            // choice in OnSectionChange.
            if (current.type == upgradeHero || current.type == upgradeTower)
            {
                tutorials.SetComplete(upgradeHero, true);
                tutorials.SetComplete(upgradeTower, true);
            }

            current = null;
            scenes.Remove(SCENE);
        }
    }
}
