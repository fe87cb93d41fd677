// The information popup (UI.InformationPopup): a title, a description and the OK button, whose label
// (the `ok` Localize) the callers may set.
using UI;

namespace Start
{
    static class InformationPopupScene
    {
        [Scene(InformationPopup.SCENE)]
        static void Build()
        {
            var popup = Ui.Popup<InformationPopup>(InformationPopup.SCENE);
            popup.title = Ui.Label(popup.window, "Title");
            popup.description = Ui.Label(popup.window, "Description");
            var ok = Ui.Button(popup.window, "Ok", popup.Ok);
            popup.ok = Ui.Label(ok, "OkText", "ok");
        }
    }
}
