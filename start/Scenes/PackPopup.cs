// The contents of a pack just opened (UI.PackPopup), shown once its caller hands it the pack: the pack's
// image and name, the soft and hard currency it gave, and a card (UI.WorkshopListItem) per unit it gave,
// cloned from the inactive card in the list. OK (or a tap beside the window) closes it, which completes
// the opening.
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    static class PackPopupScene
    {
        [Scene(PackPopup.SCENE)]
        static void Build()
        {
            var popup = Ui.Popup<PackPopup>(PackPopup.SCENE, 30);
            popup.packImage = Ui.Image(popup.window, "PackImage");
            popup.title = Ui.Label(popup.window, "PackName");
            popup.soft = WinChancePopupScene.Counter(popup.window, "Soft", App.Store.Resource.soft);
            popup.hard = WinChancePopupScene.Counter(popup.window, "Hard", App.Store.Resource.hard);

            var cards = Ui.Panel(popup.window, "Cards");
            var card = popup.itemPrefab = Ui.Add<WorkshopListItem>(cards, "Card");
            card.icon = Ui.Image(card, "Icon");
            card.title = Ui.Label(card, "UnitName");
            card.level = Ui.Text(card, "Level");
            card.count = Ui.Text(card, "Count");
            card.locked = Ui.Image(card, "Locked").gameObject;
            card.upgradeable = Ui.Image(card, "Upgradeable").gameObject;

            Ui.Button(popup.window, "Ok", popup.Close, "ok");
        }
    }
}
