// The loadout popup (UI.LoadoutScene) before a level: the difficulty buttons (Easy, Normal, Hard), the info
// box of the chosen difficulty, the four tower slots and two hero slots (TowerSlot1.., HeroSlot1..; a click
// empties one), the lists of every tower and hero (cards cloned from the template, named by the unit's
// id; a click takes the unit in or out), Play and Close.
using UI;
using UnityEngine;

namespace Start
{
    static class LoadoutSceneBuilder
    {
        [Scene(LoadoutScene.SCENE)]
        static void Build()
        {
            var loadout = Ui.Popup<LoadoutScene>(LoadoutScene.SCENE);
            var window = loadout.window;
            Ui.Label(window, "Title", "loadout_title");

            var difficulties = Ui.Panel(window, "Difficulty");
            loadout.difficulty.buttons = new[]
            {
                Ui.Button(difficulties, "Easy", null, "difficulty_easy"),
                Ui.Button(difficulties, "Normal", null, "difficulty_normal"),
                Ui.Button(difficulties, "Hard", null, "difficulty_hard"),
            };

            var info = Ui.Panel(window, "Info");
            Ui.Label(info, "LivesLabel", "resource_lives");
            loadout.info.lives = Ui.Text(info, "Lives");
            Ui.Label(info, "StartResourcesLabel", "resource_game");
            loadout.info.resources = Ui.Text(info, "StartResources");
            Ui.Label(info, "WavesLabel", "loadout_waves");
            loadout.info.waves = Ui.Text(info, "Waves");
            loadout.info.preview = Ui.Image(info, "Preview");

            var slots = Ui.Panel(window, "Slots");
            loadout.towerSlots = new WorkshopListItem[App.Loadout.towerCount];
            for (int i = 0; i < loadout.towerSlots.Length; i++) loadout.towerSlots[i] = SectionScenes.Card(slots, "TowerSlot" + (i + 1));
            loadout.heroSlots = new WorkshopListItem[App.Loadout.heroCount];
            for (int i = 0; i < loadout.heroSlots.Length; i++) loadout.heroSlots[i] = SectionScenes.Card(slots, "HeroSlot" + (i + 1));

            Ui.Label(window, "TowersLabel", "cards_towers");
            loadout.towerList = Ui.Panel(window, "Towers");
            Ui.Label(window, "HeroesLabel", "cards_heroes");
            loadout.heroList = Ui.Panel(window, "Heroes");
            loadout.unitPrefab = SectionScenes.Card(window, "UnitCard");

            loadout.playButton = Ui.Button(window, "Play", null, "loadout_play");
            Ui.Button(window, "Close", loadout.Close, "loadout_close");
        }
    }
}
