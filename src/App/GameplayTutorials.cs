/*
 * Chooses, at each game start, at most one tutorial to run and launches it. Start injects
 * dependencies, binds this instance for injection and listens for game load and start. On load it
 * prepares the training level. On start it waits for workshop data, then tests the training, hero,
 * aura and level-up conditions in that priority order. The first match pushes the tutorial scene
 * and runs that state, and no match destroys this object. current tracks the running tutorial so
 * OnDestroy can cancel it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using DG.Tweening;
using LorvaTor;
using static LorvaTor.Easing;
using LorvaTor.Injection;

namespace App
{
    public class GameplayTutorials : MonoBehaviour
    {
        /// <summary>
        /// Scene pushed before any tutorial state is run.
        /// </summary>
        public const string SCENE = "GameplayTutorials";

        public Level trainingLevel;
        public Level firstLevel;
        public TutorialType trainingTutorial;
        public TutorialType heroTutorial;
        public TutorialType auraTutorial;
        public TutorialType levelUpTutorial;
        public Gameplay gameplay;

        [Inject(false)]
        private TutorialManager tutorials;
        [Inject(false)]
        private Scenes scenes;
        [Inject(false)]
        private Loadout loadout;
        [Inject(false)]
        private Workshop workshop;
        [Inject(false)]
        private MissionManager missions;

        private TutorialState current;

        void Start()
        {
            Injector.Inject(this);
            // Makes this instance available for injection; OnDestroy undoes it with Unbind.
            Injector.Bind(this);
            gameplay.onLoad.AddListener(OnGameLoaded);
            gameplay.onStart.AddListener(OnGameStarted);
        }

        void OnDestroy()
        {
            if (current != null)
            {
                // Cancels a tutorial still running when this object goes away, so it does not keep
                // driving the HUD.
                current.Cancel();
            }
            current = null;

            Injector.Unbind<GameplayTutorials>();
        }

        void OnGameLoaded(Gameplay gameplay)
        {
            if (InTrainingTutorial())
            {
                TrainingTutorial.InitGameplay(gameplay);
            }
        }

        bool InTrainingTutorial()
        {
            // True only on the training level while the training tutorial is unfinished.
            return !trainingTutorial.isComplete && gameplay.currentLevel == trainingLevel;
        }

        bool InHeroTutorial()
        {
            return gameplay.currentLevel == firstLevel && !heroTutorial.isComplete && loadout.HasHero();
        }

        bool InAuraTutorial()
        {
            // An active mission or a finished aura tutorial rules it out before the loadout is
            // scanned.
            if (auraTutorial.isComplete || missions.CurrentMission != null) {
                return false;
            }

            foreach (HeroType type in loadout.heroes)
            {
                // Empty loadout entries are null and are skipped.
                if (type == null)
                {
                   continue;
                }

                // Same threshold as AuraTutorial.GetHero, applied here to loadout types rather
                // than heroes in play.
                if (workshop.GetBonus(type) + 1 >= AuraTutorial.TRIGGERLEVEL)
                {
                    return true;
                }
            }

            return false;
        }

        bool InLevelUpTutorial()
        {
            if (levelUpTutorial.isComplete || missions.CurrentMission != null)
            {
                return false;
            }

            // For example, a maxTowerLevel of 0 returns false and 1 or more returns true.
            if (gameplay.difficultyParameters.maxTowerLevel >= 1)
            {
                return true;
            }

            return false;
        }

        void OnGameStarted(Gameplay gameplay)
        {
            // Init is deferred until workshop data is loaded, because the aura check reads
            // workshop bonuses.
            workshop.WhenLoaded(Init);
        }

        /// <summary>
        /// Order sets priority: for example, on the training level with training unfinished, the
        /// later checks are never evaluated. With no match the object destroys itself, which
        /// cancels nothing and unbinds it in OnDestroy.
        /// </summary>
        void Init()
        {
            if (InTrainingTutorial())
            {
                LaunchTutorial<TrainingTutorial>();
            }
            else if (InHeroTutorial())
            {
                LaunchTutorial<HeroTutorial>();
            }
            else if (InAuraTutorial())
            {
                LaunchTutorial<AuraTutorial>();
            }
            else if (InLevelUpTutorial())
            {
                LaunchTutorial<LevelUpTutorial>();
            }
            else {
                Destroy(gameObject);
            }
        }

        void LaunchTutorial<T>() where T : BaseGameTutorial
        {
            // The state runs only once the scene push reports back through the callback, and
            // current stays null until then.
            scenes.Push(SCENE, (result) =>
            {
                current = tutorials.Run<T>();
                current.onExitComplete += OnTutorialComplete;
            });
        }

        void OnTutorialComplete(TutorialState tutorial)
        {
            // Clears the reference only if the finished tutorial is still the current one, so an
            // older run finishing late does not drop a newer one.
            if (current == tutorial)
            {
                current = null;
            }
        }
    }
}
