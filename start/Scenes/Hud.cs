// The Hud scene, the overlay of a level (App.Hud), as the scene held it: the resources and life counters,
// the wave counter, the speed button, the wave indicators (made from the WaveIndicator prefab: a tap
// selects it and shows the tooltip with the early-call bonus, a second tap calls the wave), the circle menu
// of a foundation (made from its Item template: a tap selects an item, a second confirms it), the unit's
// info panel with its stats, the hero menu, the callout for a missing resource, the end vignette, and the
// interactivity part that takes the player's taps on the level. Its prefabs (the wave indicator and the
// range circle) are made with the data, by BuildPrefabs.
using App;
using I2.Loc;
using LorvaTor;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static class HudScene
    {
        static WaveIndicator indicatorPrefab;
        static RangeVFX rangePrefab;

        internal static void BuildPrefabs()
        {
            var indicator = Prefabs.New("WaveIndicator", typeof(RectTransform), typeof(Image), typeof(Button)).AddComponent<WaveIndicator>();
            indicator.follow = indicator.GetComponent<FollowObject>();
            indicator.GetComponent<Button>().onClick.AddPersistentListener(indicator.Click);
            indicator.icon = Ui.Image(indicator, "Icon");
            indicator.arrow = Ui.Image(indicator, "Arrow");
            indicator.gauge = Ui.Add<CircularGauge>(indicator, "Gauge");
            indicatorPrefab = indicator;
            rangePrefab = Prefabs.New<RangeVFX>("RangeVfx");
        }

        [Scene("Hud")]
        static void Build()
        {
            var hud = Ui.Root<Hud>("Hud", 5);

            hud.resources = Ui.Add<HudResources>(hud, "Resources");
            hud.resources.resources = Counter(hud.resources, "ResourcesCounter", Store.Resource.game);
            hud.resources.life = Counter(hud.resources, "LifeCounter", Store.Resource.lives);
            var waves = Ui.Text(hud, "Waves");
            waves.gameObject.AddComponent<WaveCounter>().text = waves;

            hud.speed = Ui.Add<HudSpeed>(hud, "Speed");
            hud.speed.button = Ui.Button(hud.speed, "SpeedButton", null, "hud_speed");

            hud.waveIndicators = Ui.Add<WaveIndicatorManager>(hud, "WaveIndicators");
            hud.waveIndicators.waveIndicatorPrefab = indicatorPrefab;
            hud.waveIndicators.firstWaveTooltip = Tooltip(hud, "FirstWaveTooltip", "hud_first_wave");
            hud.waveIndicators.tooltip = Tooltip(hud, "WaveTooltip", "hud_call_early");

            hud.circleMenu = CircleMenu(hud);
            hud.unitInfo = UnitInfo(hud);
            hud.heroMenu = Ui.Add<HeroMenu>(hud, "HeroMenu");
            SectionScenes.Toaster(hud);

            hud.interactivity = Ui.Add<HudInteractivity>(hud, "Interactivity");
            var towerMenu = hud.interactivity.towerMenu = Ui.Add<TowerMenu>(hud.interactivity, "TowerMenu");
            towerMenu.circleMenu = hud.circleMenu;
            towerMenu.rangeVFXPrefab = rangePrefab;

            hud.callout = Ui.Add<TextCallout>(hud, "Callout");
            hud.callout.group = hud.callout.gameObject.AddComponent<CanvasGroup>();
            hud.callout.text = Ui.Label(hud.callout, "CalloutText");

            hud.vignette = Ui.Image(hud, "Vignette");
            hud.vignette.gameObject.SetActive(false);
        }

        static ResourceCounter Counter(Component parent, string name, Store.Resource type)
        {
            var counter = Ui.Add<ResourceCounter>(parent, name);
            counter.type = type;
            counter.icon = Ui.Image(counter, name + "Icon");
            counter.counter = Ui.Text(counter, name + "Text");
            return counter;
        }

        // The wave's tooltip: the title and the bonus for an early call; a tap on it calls the wave (it has no
        // enemy icons: they are made while the tooltip is still hidden, where no Image is found)
        static WaveTooltip Tooltip(Component parent, string name, string term)
        {
            var tooltip = Ui.Add<WaveTooltip>(parent, name);
            tooltip.gameObject.AddComponent<Image>();
            tooltip.gameObject.AddComponent<Button>();
            tooltip.background = Ui.Image(tooltip, "Background");
            tooltip.content = Ui.Group(tooltip, "Content");
            tooltip.title = Ui.Label(tooltip.content, name + "Title", term);
            tooltip.description = Ui.Label(tooltip.content, name + "Description", term + "_desc");
            tooltip.text = tooltip.title.GetComponent<Text>();
            tooltip.counter = Counter(tooltip.content, name + "Bonus", Store.Resource.game);
            return tooltip;
        }

        static CircleMenu CircleMenu(Component parent)
        {
            var menu = Ui.Object(parent, "CircleMenu", typeof(FollowObject)).AddComponent<CircleMenu>();
            menu.container = Ui.Panel(menu, "Items");
            var item = menu.itemPrefab = Ui.Add<CircleItem>(menu, "Item");
            item.gameObject.AddComponent<Image>();
            item.button = item.gameObject.AddComponent<Button>();
            item.icon = Ui.Image(item, "Icon");
            item.price = Ui.Text(item, "Price");
            return menu;
        }

        // The unit's info: icon and stats (of a level's units, so previews of an upgrade are temporary copies)
        static UnitInfo UnitInfo(Component parent)
        {
            var go = Ui.Object(parent, "UnitInfo", typeof(Visibility), typeof(CanvasGroup));
            var visibility = go.GetComponent<Visibility>();
            visibility.showOnStart = false;
            visibility.disableWhenHidden = false;
            var info = go.AddComponent<UnitInfo>();
            info.bg = Ui.Image(info, "Background");
            info.icon = Ui.Image(info, "UnitIcon");
            var stats = info.stats = Ui.Add<UnitStats>(info, "Stats");
            stats.gameObject.AddComponent<GridLayoutGroup>();
            stats.gameplayUnits = true;
            stats.bg = info.bg;
            stats.container = Ui.Panel(stats, "StatItems");
            var item = stats.itemPrefab = Ui.Add<GameplayStatsBoxItem>(stats, "Stat");
            item.title = Ui.Label(item, "StatTitle");
            item.icon = Ui.Image(item, "StatIcon");
            item.text = Ui.Text(item, "StatValue");
            item.previewText = Ui.Text(item, "StatPreview");
            item.previewText.gameObject.AddComponent<CanvasGroup>();
            return info;
        }
    }
}
