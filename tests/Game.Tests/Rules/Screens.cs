/*
 * Tests the screen components by building their UI in code, with RectTransform objects from Ui and
 * list cards from Card, then driving them through their public calls, button clicks and frames.
 * Tests that touch saves or scenes launch Main through World, register scene factories with
 * Runtime.RegisterScene and push or change scenes through Scenes, then check which scenes end up
 * loaded and what reached the save. Dispose restores TimeUtils.ntpServers after each test because
 * Clock points it at the local host.
 */
using System.Collections.Generic;
using System.Linq;
using App;
using LorvaTor;
using UI;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Rules
{
    // The rules the screens carry: list items, the level map, the loadout, timer views and the preloader.
    public class Screens : EngineTest
    {
        /// <summary>
        /// Captured when the class loads so Dispose can restore the host list that Clock replaces.
        /// </summary>
        static readonly string[] ntpServers = TimeUtils.ntpServers;

        public override void Dispose()
        {
            TimeUtils.ntpServers = ntpServers;
            base.Dispose();
        }

        static T Ui<T>(GameObject parent, string name) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            // For T = RectTransform the object already has one from its creation, so the existing
            // component is returned rather than a second added.
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        static WorkshopListItem Card(GameObject parent, string name)
        {
            var button = Ui<Button>(parent, name);
            // A card is a Button with a WorkshopListItem pointing at it; the loadout's slots and
            // its unit prefab are all made this way.
            return button.gameObject.Add<WorkshopListItem>(w => w.button = button);
        }

        static T Asset<T>(string id) where T : UnitType
        {
            var unit = ScriptableObject.CreateInstance<T>();
            // Id and name get the same text so the unit matches by either; the loadout test finds
            // list entries by id.
            unit.id = unit.name = id;
            return unit;
        }

        static Level Level(string id, int starsRequired, int difficulties = 1)
        {
            var level = ScriptableObject.CreateInstance<Level>();
            level.id = id;
            level.starsRequired = starsRequired;
            // Each difficulty gets its own WaveStream asset, so screens that read the waves have
            // one to read.
            for (int i = 0; i < difficulties; i++) level.difficulties.Add(new DifficultyParameters { waves = ScriptableObject.CreateInstance<WaveStream>() });
            return level;
        }

        [Fact]
        public void A_pack_slots_status_and_footer_follow_its_pack()
        {
            var go = World.Asleep("Slot");
            var footers = new[] { "Empty", "Idle", "Waiting", "Ready" }.Select(n => Ui<RectTransform>(go, n)).ToArray();
            var timerView = Ui<Text>(go, "Timer").gameObject.Add<TimerView>(v => v.text = v.GetComponent<Text>());
            var slot = go.Add<PackListItem>(p =>
            {
                p.footers = new BaseListItem.Footers { empty = footers[0], idle = footers[1], waiting = footers[2], ready = footers[3] };
                p.timerView = timerView;
            });
            go.SetActive(true);
            var pack = ScriptableObject.CreateInstance<Pack>();
            pack.id = "gold";
            var packItem = new PackItem { packRef = pack };

            var seen = new List<(BaseListItem.Status, string)>();
            // See records the status and the one active footer; Single throws if none or several
            // are active, so it also checks that exactly one shows.
            void See() => seen.Add((slot.status, footers.Single(f => f.gameObject.activeSelf).name));
            // The sequence: no item is EMPTY, an item without a timer is IDLE, a started unlock
            // with time left is WAITING, and no time left after accelerating is READY.
            slot.SetPackItem(null);
            See();
            slot.SetPackItem(packItem);
            See();
            packItem.timer = new TimerState { total = 90, remaining = 90, pending = false };
            packItem.onStartUnlock.Invoke(packItem);
            See();
            packItem.timer.remaining = 0;
            packItem.onAccelerate.Invoke(packItem);
            See();
            Assert.Equal(new[]
            {
                (BaseListItem.Status.EMPTY, "Empty"), (BaseListItem.Status.IDLE, "Idle"),
                (BaseListItem.Status.WAITING, "Waiting"), (BaseListItem.Status.READY, "Ready"),
            }, seen);
            // The slot's data takes its name from the pack's id.
            Assert.Equal("gold", slot.data.name);
        }

        [Fact]
        public void Resource_icon_groups_have_none_for_a_pack()
        {
            var go = World.Asleep("Icons");
            var icons = go.Add<ResourceGroupIcons>(g => g.group = Enumerable.Range(0, 4).Select(i => Ui<RectTransform>(go, "Group" + i)).ToArray());
            go.SetActive(true);
            // Of the four icon groups, none is expected for the pack resource, so Set returns
            // null.
            Assert.Null(icons.Set(Store.Resource.pack, 2));
        }

        [Fact]
        public void The_level_map_locks_by_present_stars_and_adds_the_stars_won_since_the_last_visit()
        {
            // Requirements 0, 3 and 6; after the first save the stars are set directly: l1 has 3
            // now but had 1 at the last visit, l2 has 1, so 4 present stars against 1 past.
            var levels = new[] { Level("l1", 0), Level("l2", 3), Level("l3", 6) };
            World.Launch(m => m.Service<LevelManager>(l => l.levels = levels));
            World.Written();
            levels[0].difficulties[0].state.stars = 3;
            levels[0].difficulties[0].state.pastStars = 1;
            levels[1].difficulties[0].state.stars = 1;

            var go = World.Asleep("Map");
            var map = go.Add<LevelSelectMap>(m => m.levels = levels.Select(level =>
            {
                var button = Ui<Button>(go, level.id);
                var card = button.gameObject.Add<LevelSelectButton>(b => { b.button = button; b.stars = Ui<Text>(go, level.id + " stars"); });
                return new LevelSelectMap.MapLevel { level = level, levelButton = card };
            }).ToList());
            go.SetActive(true);
            int added = 0;
            map.onAddStar.AddListener(() => added++);
            Level selected = null;
            map.onLevelSelect.AddListener(level => selected = level);

            // Setup locks by present stars: 4 opens l1 (0) and l2 (3) but not l3 (6), so the next
            // unlockable index is 2, and l1's label starts from its past count, 1/3.
            map.Setup();
            Assert.Equal(2, map.nextUnlockable);
            Assert.Equal(new[] { false, false, true }, map.levels.Select(l => l.levelButton.locked));
            Assert.Equal("1/3", map.levels[0].levelButton.stars.text);
            // The map then adds the 4 − 1 = 3 stars won since the last visit, raising onAddStar
            // for each, until setupDone.
            Assert.True(World.Run(() => map.setupDone, 3));
            Assert.Equal(3, added);
            Assert.Equal(new[] { "3/3", "1/3", "0/3" }, map.levels.Select(l => l.levelButton.stars.text));
            // Total is 3 levels × 3 stars; past stars have caught up with present at 4.
            Assert.Equal((9, 4, 4), (map.GetTotalStars(), map.GetPastStars(), map.GetPresentStars()));
            map.levels[1].levelButton.button.onClick.Invoke();
            Assert.Same(levels[1], selected);

            World.Written(); // the stars added are seen for good
            World.Restart();
            World.Launch(m => m.Service<LevelManager>(l => l.levels = levels));
            // After the relaunch l1's past stars equal its present 3, so the same stars would not
            // be added again.
            Assert.Equal(3, levels[0].difficulties[0].state.pastStars);
        }

        [Fact]
        public void The_loadout_keeps_the_chosen_unlocked_units_and_play_changes_to_gameplay()
        {
            // Three towers and one hero; t1, t2 and h1 start unlocked, which leaves t3 as the
            // locked tower the taps try.
            var towers = ScriptableObject.CreateInstance<TowerList>();
            towers.list = new List<TowerType> { Asset<TowerType>("t1"), Asset<TowerType>("t2"), Asset<TowerType>("t3") };
            var heroes = ScriptableObject.CreateInstance<HeroList>();
            heroes.list = new List<HeroType> { Asset<HeroType>("h1") };
            var main = World.Launch(m =>
            {
                m.Clock();
                m.Service<Timers>();
                m.Service<GameData>(g => g.level = Level("l1", 0, 3));
                m.Service<Loadout>(l => { l.allTowers = towers; l.allHeroes = heroes; });
                m.Service<Workshop>(w =>
                {
                    w.towers = towers;
                    w.heroes = heroes;
                    w.unlockAtStart = new UnitType[] { towers.list[0], towers.list[1], heroes.list[0] };
                    w.towerBonusCosts = w.heroBonusCosts = new List<BonusCost>();
                });
                m.Service<MissionManager>(mm => mm.onTimerChange = new UnityEngine.Events.UnityEvent());
            });
            // Factories for the scenes the loadout reaches: the loading screen, the gameplay scene
            // Play starts, and the loadout screen itself with every slot, button and list built in
            // code.
            Runtime.RegisterScene("Loading", () => new GameObject("Loading").AddComponent<LoadingScene>());
            Runtime.RegisterScene("Gameplay", () => new GameObject("Gameplay").AddComponent<SceneController>());
            Runtime.RegisterScene(LoadoutScene.SCENE, () =>
            {
                var root = new GameObject("Loadout");
                root.Add<LoadoutScene>(s =>
                {
                    s.difficulty.buttons = new[] { Ui<Button>(root, "Easy"), Ui<Button>(root, "Normal"), Ui<Button>(root, "Hard") };
                    s.info = new LoadoutScene.InfoBox { lives = Ui<Text>(root, "Lives"), resources = Ui<Text>(root, "Resources"), waves = Ui<Text>(root, "Waves") };
                    s.playButton = Ui<Button>(root, "Play");
                    // One card for each slot the Loadout defines; the saved arrays below have four
                    // tower and two hero entries.
                    s.towerSlots = Enumerable.Range(0, Loadout.towerCount).Select(i => Card(root, "Tower slot " + i)).ToArray();
                    s.heroSlots = Enumerable.Range(0, Loadout.heroCount).Select(i => Card(root, "Hero slot " + i)).ToArray();
                    s.unitPrefab = Card(root, "Unit");
                    s.towerList = Ui<RectTransform>(root, "Towers");
                    s.heroList = Ui<RectTransform>(root, "Heroes");
                });
            });
            var scenes = main.GetComponent<Scenes>();
            SceneResult result = null;
            // Push reports through its callback; one more frame afterwards lets the screen finish
            // setting up before the taps.
            scenes.Push(LoadoutScene.SCENE, r => result = r);
            Assert.True(World.Run(() => result != null, 1));
            Runtime.Frame();
            var screen = (LoadoutScene)result.controller;
            void Tap(RectTransform list, string id) => list.Find(id).GetComponent<Button>().onClick.Invoke();

            // Slot trace: t2 fills slot 0, t3 is refused, t1 fills slot 1, h1 fills hero slot 0,
            // t2 again clears slot 0, t2 once more takes the first free slot, 0, and tapping slot
            // 1 removes t1, leaving t2 alone.
            Tap(screen.towerList, "t2");
            Tap(screen.towerList, "t3"); // locked
            Tap(screen.towerList, "t1");
            Tap(screen.heroList, "h1");
            Tap(screen.towerList, "t2"); // taken out again
            Tap(screen.towerList, "t2"); // into the first free slot
            screen.towerSlots[1].button.onClick.Invoke();
            Assert.Equal(new[] { "t2", null, null, null }, screen.towerSlots.Select(s => s.unitType?.id));
            Assert.Equal("h1", screen.heroSlots[0].unitType.id);

            // Play must save the chosen loadout under Loadout.STORAGE_KEY, empty slots as null,
            // and bring up Gameplay.
            screen.playButton.onClick.Invoke();
            Assert.True(World.Run(() => scenes.HasInstance("Gameplay"), 2));
            var saved = main.GetComponent<SaveManager>().Get<LoadoutData>(Loadout.STORAGE_KEY);
            Assert.Equal(new[] { "t2", null, null, null }, saved.towers);
            Assert.Equal(new[] { "h1", null }, saved.heroes);
        }

        [Fact]
        public void A_timer_view_counts_down_and_completes_once()
        {
            // The timer runs on network time, so it is created only after WaitForTime.
            var main = World.Launch(m => { m.Clock(); m.Service<Timers>(); });
            main.WaitForTime();
            var timer = main.GetComponent<Timers>().Create(2, "gift");
            var view = World.Asleep("Timer").Add<TimerView>(v => v.text = v.gameObject.AddComponent<Text>());
            view.gameObject.SetActive(true);
            int completed = 0;
            view.onComplete.AddListener(() => completed++);
            view.SetState(timer);
            // Remaining time reads as minutes and seconds: 2 s shows 0:02, 2 − 1.5 = 0.5 s still
            // shows 0:01, and past the end it stays at 0:00 with time 0 and a single completion.
            Assert.Equal("0:02", view.text.text);
            World.Run(1.5f);
            Assert.Equal("0:01", view.text.text);
            Assert.Equal(0, completed);
            World.Run(1);
            Assert.Equal("0:00", view.text.text);
            Assert.Equal(0f, view.time);
            Assert.Equal(1, completed);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void The_preloader_hands_the_loaded_scene_on_and_goes_once_its_operations_are_done(bool push)
        {
            // Both Push and Change are given Loading as the scene shown while Hub loads.
            var scenes = World.Launch().GetComponent<Scenes>();
            Runtime.RegisterScene("Loading", () => new GameObject("Loading").AddComponent<LoadingScene>());
            // Hub has pending operations only when pushed, so the push case checks that the loader
            // waits for them and the change case that it leaves on its own.
            Runtime.RegisterScene("Hub", () => new GameObject("Hub").AddComponent<SceneController>().hasOperations = push);
            SceneResult hub = null;
            if (push) scenes.Push("Hub", r => hub = r, "Loading");
            else scenes.Change("Hub", r => hub = r, "Loading");

            Assert.True(World.Run(() => hub != null, 2));
            var loader = Object.FindObjectOfType<LoadingScene>();
            Assert.Equal("Hub", hub.controller.sceneName);
            if (push)
            {
                World.Run(0.5f);
                // While operations are pending the loader stays at full progress with Hub as its
                // target instead of leaving.
                Assert.Equal((1f, "Hub"), (loader.progress, loader.target));
                hub.controller.CompleteOperations();
            }
            World.Run(0.5f);
            // Unity's == null sees the destroyed loader; afterwards only Hub is loaded, with
            // Loading gone.
            Assert.True(loader == null);
            Assert.False(scenes.HasInstance("Loading"));
            Assert.Equal(new[] { "Hub" }, scenes.loadedScenes.Select(s => s.sceneName));
        }
    }
}
