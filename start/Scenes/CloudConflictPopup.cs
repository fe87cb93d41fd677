// The cloud conflict popup (UI.CloudConflictPopup): its title and two CloudConflictPopupItems, Left and Right,
// one a save. Each item holds its data (provider, device model, date, soft and hard currency, stars, and the
// Keep button that SetItem labels) and its confirmation (Confirm, Cancel), shown once Keep chose it. The
// items wire their buttons themselves. The player must choose: neither the back key nor the overlay closes it.
using UI;
using UnityEngine;

namespace Start
{
    static class CloudConflictPopupScene
    {
        [Scene(CloudConflictPopup.SCENE)]
        static void Build()
        {
            var popup = Ui.Popup<CloudConflictPopup>(CloudConflictPopup.SCENE);
            popup.overlayClickHides = false;
            popup.title = Ui.Label(popup.window, "Title");
            popup.leftItem = Item(popup.window, "Left");
            popup.rightItem = Item(popup.window, "Right");
        }

        static CloudConflictPopupItem Item(Component parent, string side)
        {
            var item = Ui.Add<CloudConflictPopupItem>(parent, side);
            var data = Ui.Panel(item, side + "Data");
            item.data = data.gameObject;
            item.descriptionText = Ui.Text(data, side + "Provider");
            item.modelNameText = Ui.Text(data, side + "Model");
            item.dateText = Ui.Text(data, side + "Date");
            item.softText = Ui.Text(data, side + "Coins");
            item.hardText = Ui.Text(data, side + "Gems");
            item.starsText = Ui.Text(data, side + "Stars");
            item.button = Ui.Button(data, side + "Keep");
            item.buttonText = Ui.Text(item.button, side + "KeepText");
            var confirmation = Ui.Panel(item, side + "Confirmation");
            item.confirmation = confirmation.gameObject;
            item.confirmButton = Ui.Button(confirmation, side + "Confirm", null, "ok");
            item.cancelButton = Ui.Button(confirmation, side + "Cancel", null, "cancel");
            return item;
        }
    }
}
