// The workshop's popup for one unit (UI.WorkshopPopup), which a card of the Workshop section pushes: the
// unit's card (icon, name, level, cards held against the next level's price), its description, its stats
// (StatsBox: a StatsBoxItem template per stat, with the preview of the next level's gains), the soft price
// of the next level and the Upgrade button (the popup listens to it itself), the upgrade overlay that plays
// the stars and the stats' upgrade one after the other (UpgradeOverlay with its ActionQueue), and Close.
using LorvaTor.UI;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    static class WorkshopPopupScene
    {
        [Scene(WorkshopPopup.SCENE)]
        static void Build()
        {
            var popup = Ui.Popup<WorkshopPopup>(WorkshopPopup.SCENE);
            popup.card = SectionScenes.Card(popup.window, "UnitCard");
            popup.description = Ui.Label(popup.window, "Description");

            var stats = popup.stats = Ui.Add<StatsBox>(popup.window, "Stats");
            stats.bg = Ui.Image(stats, "StatsBackground");
            stats.content = Ui.Panel(stats, "StatsContent");
            stats.container = Ui.Add<VerticalLayoutGroup>(stats.content, "StatItems");
            stats.itemPrefab = StatItem(stats.container);

            popup.upgradeButton = Ui.Button(popup.window, "Upgrade", null, "workshop_upgrade");
            popup.price = HubScene.Counter(popup.upgradeButton, "UpgradePrice", "UpgradePriceAmount", App.Store.Resource.soft);

            var overlay = popup.upgradeOverlay = Ui.Add<UpgradeOverlay>(popup.window, "UpgradeOverlay");
            overlay.statBoxContainer = stats.container.transform;
            overlay.unitImage = Ui.Image(overlay, "UnitImage");
            overlay.unitImage.gameObject.AddComponent<ColorTweaks>();
            overlay.star = Ui.Image(overlay, "Star");
            overlay.levelNum = Ui.Text(overlay, "LevelNumber");
            overlay.actionQueue = overlay.gameObject.AddComponent<ActionQueue>();

            Ui.Button(popup.window, "Close", popup.Close, "workshop_close");
        }

        // A stat's line: its panel (the first child, which a preview slides) with the title, icon, value and
        // the preview's gain, the two bars (current and upgraded), the background that the upgrade flashes
        // (and the mask the preview's copy of it grows in, with its laser), the shine, and the divider.
        static StatsBoxItem StatItem(Component parent)
        {
            var item = Ui.Add<StatsBoxItem>(parent, "Stat");
            item.gameObject.AddComponent<LayoutElement>().minHeight = 65;
            item.panel = Ui.Panel(item, "Panel");
            item.regularItem = item.panel.gameObject;
            item.bg = Ui.Image(item.panel, "StatBackground");
            item.bg.gameObject.AddComponent<ColorTweaks>();
            item.title = Ui.Label(item.panel, "StatTitle");
            item.icon = Ui.Image(item.panel, "StatIcon");
            item.text = Ui.Text(item.panel, "StatValue");
            item.text.gameObject.AddComponent<Outline>().enabled = false;
            item.previewText = Ui.Text(item.panel, "StatPreview");
            item.progressBarHolder = Ui.Panel(item.panel, "Bars").gameObject;
            item.flexSliderGreen = Ui.Add<FlexibleSlider>(item.progressBarHolder.transform, "Bar");
            item.flexSliderOrange = Ui.Add<FlexibleSlider>(item.progressBarHolder.transform, "UpgradeBar");
            item.bgMaskHolder = Ui.Panel(item.panel, "PreviewMaskHolder");
            item.bgMask = Ui.Panel(item.bgMaskHolder, "PreviewMask");
            item.lazer = Ui.Image(item.bgMaskHolder, "Laser");
            item.shine = Ui.Image(item.panel, "Shine");
            item.shine.gameObject.SetActive(false);
            item.divisionItem = Ui.Panel(item, "Division").gameObject;
            item.divisionItem.SetActive(false);
            item.standardColor = Color.white;
            item.previewColor = new Color(1, 0.6f, 0.1f);
            return item;
        }
    }
}
