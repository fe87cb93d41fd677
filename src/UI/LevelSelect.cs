/*
 * A hub section for the level map. Once all hub sections and the level manager have loaded, it
 * wires each map's level-select and star events, sets the maps up and announces the starting star
 * count. Selecting a level whose star requirement exceeds the present stars shows a lock popup. If
 * the pack is full, a popup offers the pack section, starting the level anyway, or cancelling.
 * Otherwise the loadout scene is pushed. isInPopup blocks further selections while the pack popup
 * is open.
 */
using App;
using DG.Tweening;
using LorvaTor;
using LorvaTor.Injection;
using Sound;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI
{
    public class LevelSelect : HubSection
    {
        
        
        public const int 		SECTION_INDEX 		= 2;
        
        public class StarEvent : UnityEvent<int> { }
        
        [Inject(injectOnStart = false)]
        private GameSound sound;

        [Inject(injectOnStart = false)]
        private PackManager packs;

        [Inject(injectOnStart = false)]
        private LevelManager levelManager;
        
        [Header("Maps")]
        public LevelSelectMap[] maps;

        private bool isInPopup = false;
        
        [ReadOnly]
        public bool starSet = false;
        
        /// <summary>
        /// Starts from the past-star total in Init and then grows by one for each map's onAddStar
        /// event.
        /// </summary>
        private int currentStars = 0;

        [Header ("Events")]
        public StarEvent onStarSet = new StarEvent();

        protected override void Awake()
        {
            base.Awake();

            
            
            // Culling stays disabled until the current map reports that its setup is complete.
            doNotCull = true;
            GetCurrentMap().onSetupComplete.AddListener(() =>
            {
                doNotCull = false;
            });
            
            // Without Hub.main, Init is never reached from here, so the maps are not set up by
            // this component.
            if (Hub.main != null)
            {
                Hub.main.WhenAllSectionLoaded(OnAllSectionLoaded);
                Hub.main.onSectionChangeComplete.AddListener(OnSectionChangeComplete);
            }
        }

        void OnSectionChangeComplete(HubSection section)
        {
            if (section != this) return;
            
            var map = GetCurrentMap();

            // Once the map is set up and has a next unlockable level after the first, the button of
            // the level before it is scrolled into view if it sits in the upper half of the screen.
            if (map.setupDone && map.nextUnlockable > 0)
            {

                var prevCard = map.levels[map.nextUnlockable - 1].levelButton;
                if (prevCard.transform.position.y > Screen.height/2)
                {
                    map.mapScroll.ScrollTo(prevCard.GetComponent<RectTransform>());
                }
            }
        }

        private void OnAllSectionLoaded()
        {
            // If levels are not loaded yet, Init waits for onLoaded and removes that listener
            // itself.
            if (levelManager.loaded)
                Init();
            else
                levelManager.onLoaded.AddListener(Init);
        }

        private void Init()
        {
            levelManager.onLoaded.RemoveListener(Init);

            
            foreach (var map in maps)
            {
                AddMap(map);
                map.Setup();
            }

            // The starting count uses past stars, while OnLevelSelect checks present stars against
            // a level's requirement.
            currentStars = GetCurrentStars(true);
            
            onStarSet.Invoke(currentStars);
            this.starSet = true;
        }

        /// <summary>
        /// Goes straight to the Gameplay scene through a Loading transition, unlike LaunchLevel,
        /// which pushes the loadout.
        /// </summary>
        public void LoadLevel(Level level)
        {
            gameData.level = level;
            scenes.Change("Gameplay", null, "Loading");
        }
        
        protected void OnInformationPopup(InformationPopup popup)
        {
            popup.title.SetTerm("level_lock_title");
            popup.description.SetTerm("level_lock");
            popup.ok.SetTerm("level_lock_close");   
        }
		
        public void OnLevelSelect(Level level)
        {
		
            // Selections are ignored while the pack-full popup is open.
            if(isInPopup) return;
            
            if(GetCurrentStars(false) < level.starsRequired)
            {
                InformationPopup.Show(scenes, null, OnInformationPopup);

                return;
            }

            if (packs.IsFull())
            {
                isInPopup = true;
                
                scenes.Push("GoToPackPopup", ( result ) =>
                {
                    var gotoController = (result.controller as GoToPackPopup);
                    // Every callback clears isInPopup. The first switches the hub to section 1,
                    // the second launches the level, and the third only closes.
                    gotoController.Set(gotoController.levelSelect, () =>
                    {
                        isInPopup = false;
                        Hub.main.SetCurrentSection(Packs.SECTION_INDEX);
                    }, () =>
                    {
                        isInPopup = false;
                        LaunchLevel(level);
                    }, () =>
                    {
                        isInPopup = false;
                    });
                });
            }
            else
            {
                LaunchLevel(level);
            }
        }

        public void LaunchLevel(Level level)
        {
            gameData.level = level;
            scenes.Push("Loadout");
        }

        private void AddMap(LevelSelectMap map)
        {
            map.onLevelSelect.AddListener(OnLevelSelect);
            map.onAddStar.AddListener(OnAddStar);
        }

        /// <summary>
        /// Only the first map is treated as current.
        /// </summary>
        public LevelSelectMap GetCurrentMap()
        {
            return maps[0];
        }

        public int GetTotalStars()
        {
            var stars = 0;
            
            foreach (var map in maps)
            {
                stars += map.GetTotalStars();
            }

            return stars;
        }

        /// <summary>
        /// With true it sums each map's past stars; with false, its present stars.
        /// </summary>
        public int GetCurrentStars(bool basedOnPastStars)
        {
            var stars = 0;
            
            foreach (var map in maps)
            {
                if (basedOnPastStars)
                    stars += map.GetPastStars();
                else
                    stars += map.GetPresentStars();
            }

            return stars;
        }

        private void OnAddStar()
        {
            // Adds one without recounting the maps, so it matches the maps' totals only if each
            // event stands for exactly one star.
            currentStars++;
            
            onStarSet.Invoke(currentStars);
        }
    }
}
