// Two popups: GoToPackPopup (the pack slots are full: go to the packs, play anyway, or close; the message
// and its buttons for the level map or for an achievement) and ConfirmPopup (red cancels, green
// confirms; its terms are those of its one caller, Settings' delete game).
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    static class PopupScenes
    {
        [Scene(GoToPackPopup.SCENE)]
        static void GoToPack()
        {
            var popup = Ui.Popup<GoToPackPopup>(GoToPackPopup.SCENE);
            popup.title = Ui.Label(popup.window, "Title");
            popup.description = Ui.Label(popup.window, "Description");
            var packs = Ui.Button(popup.window, "GoToPacks", popup.Positive, "pack_full_go").gameObject;
            var play = Ui.Button(popup.window, "PlayAnyway", popup.Negative, "pack_full_play").gameObject;
            Ui.Button(popup.window, "Close", popup.Close, "pack_full_cancel");
            popup.levelSelect = new GoToPackPopup.Message { titleTerm = "pack_full_title", descriptionTerm = "pack_full_level", objList = new[] { packs, play } };
            popup.achievement = new GoToPackPopup.Message { titleTerm = "pack_full_title", descriptionTerm = "pack_full_achievement", objList = new[] { packs } };
        }

        [Scene(ConfirmPopup.SCENE)]
        static void Confirm()
        {
            var popup = Ui.Popup<ConfirmPopup>(ConfirmPopup.SCENE);
            popup.title = Ui.Label(popup.window, "Title", "settings_delete_title");
            popup.description = Ui.Label(popup.window, "Description", "settings_delete_description");
            popup.titleText = popup.title.GetComponent<Text>();
            popup.descriptionText = popup.description.GetComponent<Text>();
            popup.redButton = Ui.Button(popup.window, "Cancel", popup.Cancel);
            popup.redLocalize = Ui.Label(popup.redButton, "CancelText", "cancel");
            popup.greenButton = Ui.Button(popup.window, "Confirm", popup.Confirm);
            popup.greenLocalize = Ui.Label(popup.greenButton, "ConfirmText", "settings_delete");
            popup.redText = popup.redLocalize.GetComponent<Text>();
            popup.greenText = popup.greenLocalize.GetComponent<Text>();
            popup.redImage = popup.redButton.GetComponent<Image>();
            popup.greenImage = popup.greenButton.GetComponent<Image>();
        }
    }
}
