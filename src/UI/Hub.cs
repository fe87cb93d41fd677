/*
 * Acts as the scene controller for a horizontally paged hub whose pages are HubSection objects
 * under container. Loading components lock it and then call OnAllSectionsLoaded, which wires the
 * menu buttons, the page snapper and the scene stack so that each of them can change the current
 * section through SetCurrentSection. That method keeps the section, the snapper page and the
 * selected menu button in step, then fires onSectionChange; onSectionChangeComplete fires when
 * snapping stops. Interaction is blocked while the lock flag is set or while any overlay scene
 * pushed on top is open.
 */
using LorvaTor;
using LorvaTor.Injection;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UI;

namespace UI
{
    public class Hub : BaseScene
    {
        public const string SCENE = "Hub";

        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so other hub components reach the live hub
        /// through it and must check for null outside that span.
        /// </summary>
        public static Hub main;

        [Header("Hub")]
        public HubSectionTitle titlePrefab;
        public HubSectionTitle title;
        public HubMenu menu;
        public MainResources resources;
        public DailyReward dailyRewards;
        public DailyMission dailyMission;
        public Transform container;
        public LorvaTor.UI.ScrollController scrollController;
        public LorvaTor.UI.ScrollRectSnap scrollSnap;
        public HubGestures gestures;
        public HubHelp help;
        public RectTransform calloutContainer;
        public PackCallout packCalloutPrefab;
        public Camera hubCamera;
        public UnityEngine.UI.Image interactivityLock;
        [HideInInspector] public HubSection currentSection;

        [Header("Audio")]
        public AudioClip music;
        /// <summary>
        /// Set to true once in OnAllSectionsLoaded; WhenAllSectionLoaded uses it to choose between
        /// calling back now and queuing on onAllSectionsLoaded.
        /// </summary>
        private bool allSectionLoaded = false;
        [Inject(false)] Sound.GameSound gameSound;
        [Inject(false)] App.GameAnalytics analytics;

        [Header("Events")]
        public UnityEvent onAllSectionsLoaded = new UnityEvent();
        public HubEvent onSectionChange = new HubEvent();
        public HubEvent onSectionChangeComplete = new HubEvent();

        public class HubEvent : UnityEvent<HubSection> { }

        /// <summary>
        /// The requested lock state; whether input is really allowed also depends on
        /// hasOverlayScenes, see SetInteractable.
        /// </summary>
        [System.NonSerialized] public bool isLocked = false;
        private bool hasOverlayScenes = false;
        /// <summary>
        /// Names of scenes pushed over the hub. Pushing the same name twice adds two entries and
        /// each removal takes one, so interaction returns only after every push is matched by a
        /// removal.
        /// </summary>
        private List<string> overlayScenes = new List<string>();

        protected override void Awake()
        {
            base.Awake();

            main = this;

            UnityExtensions.Clear(calloutContainer);

            // The title object placed in the scene is destroyed and the field cleared.
            if (title != null)
                Destroy(title.gameObject);
            title = null;

            if (hubCamera != null)
                Camera.SetupCurrent(hubCamera);
        }

        protected override void Start()
        {
            base.Start();

            Injector.Bind(this);

            // Music is restarted only when a different clip is loaded, so returning to the hub
            // with its clip already on keeps playback going.
            if (gameSound.musicSource.clip != music)
                gameSound.PlayMusic(music, gameSound.musicClipsVolume);

            // The hub starts locked; HubLoader later unlocks it with Lock(false).
            Lock();
        }

        void OnDestroy()
        {
            main = null;

            // Removes the listeners added in OnAllSectionsLoaded, so the scene stack no longer
            // calls into this hub.
            scenes.onScenePush.RemoveListener(OnScenePush);
            scenes.onSceneRemoved.RemoveListener(OnSceneRemoved);

            Injector.Unbind<Hub>();

            // Reports the section that was open as closed, pairing with the open event logged in
            // SetCurrentSection.
            analytics.HubSectionClose(currentSection);

            base.OnDestroy();
        }

        public override void Escape()
        {
            scenes.Change("Title");
        }

        public void OnAllSectionsLoaded()
        {
            CompleteOperations();

            scenes.onScenePush.AddListener(OnScenePush);
            scenes.onSceneRemoved.AddListener(OnSceneRemoved);

            menu.onButtonSelected.AddListener(OnButtonSelected);
            scrollSnap.OnChange.AddListener(OnPageChange);
            scrollSnap.OnStop.AddListener(OnPageChangeStop);

            // Trigger init of scene
            OnPageChange(scrollSnap.currentIndex);

            // Queued listeners run once and are then cleared; later callers of
            // WhenAllSectionLoaded are run directly because of this flag.
            allSectionLoaded = true;
            onAllSectionsLoaded.Invoke();
            onAllSectionsLoaded.RemoveAllListeners();
        }

        /// <summary>
        /// Runs callback immediately if loading has finished, otherwise queues it to run once from
        /// OnAllSectionsLoaded.
        /// </summary>
        public void WhenAllSectionLoaded(UnityAction callback)
        {
            if (allSectionLoaded)
                callback();
            else
                onAllSectionsLoaded.AddListener(callback);
        }

        private void OnScenePush(string sceneName)
        {
            overlayScenes.Add(sceneName);
            hasOverlayScenes = true;
            SetInteractable(false);
        }

        private void OnSceneRemoved(string sceneName)
        {
            // Remove takes one matching name, and a name not in the list changes nothing.
            // Interactivity comes back only when the list is empty, and then only as far as the
            // lock flag allows.
            overlayScenes.Remove(sceneName);

            if (overlayScenes.Count == 0)
            {
                hasOverlayScenes = false;
                SetInteractable(!isLocked);
            }
        }

        private void OnButtonSelected(HubMenuButton button)
        {
            // Clicking the already active button skips this, because HubMenu re-fires
            // onButtonSelected for it and HubSection treats that repeat as a double tap.
            if (currentSection == null || currentSection.index != button.index)
                SetCurrentSection(button.index);
        }

        private void OnPageChange(int index)
        {
            SetCurrentSection(index);
        }

        private void OnPageChangeStop()
        {
            if (currentSection != null)
                currentSection.ShowComplete();

            onSectionChangeComplete.Invoke(currentSection);
        }

        public void Lock(bool locked = true)
        {
            // Locking an already locked hub does nothing; unlocking always runs, so interactivity
            // is recomputed.
            if (isLocked && locked)
                return;

            isLocked = locked;
            SetInteractable(!locked);
        }

        private void SetInteractable(bool interactable)
        {
            // Overlay scenes override the request: while any overlay is open the hub stays blocked
            // even when unlocked.
            if (hasOverlayScenes)
                interactable = false;

            gestures.enabled = interactable;
            interactivityLock.gameObject.SetActive(!interactable);
        }

        public void ShowSettings()
        {
            scenes.Push("Settings");
        }

        /// <summary>
        /// GetSectionByIndex throws for an index outside container's children.
        /// </summary>
        public void SetCurrentSection(int index)
        {
            SetCurrentSection(GetSectionByIndex(index));
        }

        public void SetCurrentSection(HubSection section)
        {
            // While locked, the request is refused and the menu highlight is moved back to the
            // current section, undoing a button press that already highlighted another one.
            if (isLocked)
            {
                Debug.LogWarning("Hub is locked");
                if (currentSection != null)
                    menu.Select(currentSection.index);
                return;
            }

            if (section == null)
                return;

            // Re-selecting the current section skips hide, show and analytics, but still refreshes
            // the scroll settings, snap position and menu highlight, hides help and fires
            // onSectionChange.
            bool isDifferent = section != currentSection;

            if (currentSection != null && isDifferent)
                currentSection.Hide();

            // On the first selection currentSection is still null, so the close event is reported
            // with null.
            if (isDifferent)
                analytics.HubSectionClose(currentSection);

            currentSection = section;

            if (isDifferent)
                analytics.HubSectionOpen(currentSection);

            // Each section supplies its own vertical ScrollRect, and the shared scroll controller
            // is pointed at it.
            scrollController.vertical = section.verticalScroll;
            scrollController.SetHorizontal();

            // Snapping happens only when the page differs, so the snapper is left alone when the
            // change came from it.
            if (scrollSnap.currentIndex != currentSection.index)
                scrollSnap.SnapTo(currentSection.index);

            // menu.Select fires onButtonSelected, which reaches OnButtonSelected; currentSection
            // is already updated, so the index check there stops the call from coming back here.
            menu.Select(section.index);

            if (isDifferent)
                currentSection.Show();

            help.Hide();

            onSectionChange.Invoke(currentSection);
        }

        /// <summary>
        /// Each child is either a HubSectionContainer, whose loaded section is returned (null until
        /// it has loaded), or a HubSection placed directly; any other child gives null.
        /// </summary>
        public HubSection GetSectionByIndex(int index)
        {
            Transform child = container.GetChild(index);
            var sectionContainer = child.GetComponent<HubSectionContainer>();
            if (sectionContainer != null)
                return sectionContainer.section;

            return child.GetComponent<HubSection>();
        }
    }
}
