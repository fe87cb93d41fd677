/*
 * Persistent root of the game. Awake registers it as the static instance, keeps it across scene
 * loads, and binds each inspector-assigned service into the Injector, so components marked Inject
 * can receive them. GameRewards and DeviceControls are taken from components rather than fields.
 * Because binding happens in Awake, it precedes the Injector.Inject calls that the components
 * shown make in Start. Awake also initializes DOTween and opens the Title scene when Main is the
 * active scene. EnableBackgroundServices switches the time, timer and save components on or off
 * together.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using LorvaTor;
using LorvaTor.Achievements;
using LorvaTor.Injection;
using DG.Tweening;
using Sound;

namespace App
{
    public class Main : MonoBehaviour
    {
        public const string SCENE = "Main";
        public static Main instance;

        [Header("System")]
        public Font[] fonts;
        public EventSystem events;
        public FastPoolManager pools;

        [Header("LorvaTor")]
        public SaveManager saveManager;
        public Scenes scenes;
        public AchievementManager achievements;
        public TimeManager time;
        public Timers timers;

        [Header("Game Services")]
        public GameSocial social;
        public GameAnalytics analytics;
        public Localization localization;
        public Notification notifications;
        public TapjoyIntegration tapjoyIntegration;
        public TapjoyPlacements tapjoyPlacements;
        public FacebookIntegration facebookIntegration;

        [Header("Game")]
        public SaveController saveController;
        public GameData data;
        public PackManager packs;
        public Loadout loadout;
        public Wallet wallet;
        public Store store;
        public GameSound sound;
        public Workshop workshop;
        public LevelManager levelManager;
        public DailyRewardManager dailyRewardManager;
        public MissionManager missionManager;
        public TutorialManager tutorials;

        public void Awake()
        {
            instance = this;
            // Keeps this object alive when Bootstrap's additive load is followed by other scene
            // changes.
            DontDestroyOnLoad(gameObject);

            Bind<EventSystem>(events, true);
            Bind<FastPoolManager>(pools, true);

            Bind<SaveManager>(saveManager, true);
            Bind<Scenes>(scenes, true);

            Bind<AchievementManager>(achievements, true);
            Bind<TimeManager>(time, true);
            Bind<Timers>(timers, true);

            Bind<GameSocial>(social, true);
            Bind<GameAnalytics>(analytics, true);
            Bind<Localization>(localization, true);
            Bind<Notification>(notifications, true);
            Bind<TapjoyIntegration>(tapjoyIntegration, true);
            Bind<TapjoyPlacements>(tapjoyPlacements, true);
            Bind<FacebookIntegration>(facebookIntegration, true);

            Bind<SaveController>(saveController, true);
            Bind<GameData>(data, true);
            Bind<Loadout>(loadout, true);
            Bind<Wallet>(wallet, true);
            Bind<Store>(store, true);
            Bind<Workshop>(workshop, true);
            Bind<PackManager>(packs, true);
            Bind<GameSound>(sound, true);
            Bind<LevelManager>(levelManager, true);
            Bind<DailyRewardManager>(dailyRewardManager, true);
            Bind<MissionManager>(missionManager, true);
            Bind<TutorialManager>(tutorials, true);

            // GameRewards is bound from the AchievementManager's GameObject, where GameAnalytics
            // also looks for it.
            Bind<GameRewards>(achievements.GetComponent<GameRewards>(), true);

            // DeviceControls must sit on this same GameObject.
            Bind<DeviceControls>(GetComponent<DeviceControls>(), true);

            // No tween recycling by default, safe mode on, and only errors logged.
            DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

            // When Bootstrap loads Main additively, another scene is active and Title is not
            // pushed. Only a direct launch of Main opens Title.
            if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == SCENE) 
            {
                scenes.Push("Title");
            }
        }

        public void EnableBackgroundServices(bool enabled)
        {
            // Returns early if time is not assigned, leaving the other services in their current
            // state.
            if(time == null)
            {
                return;
            }

            time.enabled = enabled;
            timers.enabled = enabled;
            saveController.enabled = enabled;
        }

        /// <summary>
        /// Persistent MonoBehaviours are kept across scene loads. Other objects are only registered
        /// with the Injector under type T.
        /// </summary>
        public void Bind<T>(object instance, bool persistent = false)
        {
            if (persistent && instance is MonoBehaviour)
            {
                DontDestroyOnLoad(instance as MonoBehaviour);
            }

            Injector.Bind<T>(instance);
        }
    }
}
