// The last chance popup (UI.WinChancePopup) that a lost level shows once: the player's currencies, the
// title, the sidekick, the +5 lives, and two actions, a video (action1: StartExtendPlayPlacement) and
// 150 hard currency (action2: Buy, with its price and floating icon), and Cancel (as a tap on the overlay).
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    static class WinChancePopupScene
    {
        [Scene(WinChancePopup.SCENE)]
        static void Build()
        {
            var popup = Ui.Popup<WinChancePopup>(WinChancePopup.SCENE);
            popup.resources = Resources(popup);
            popup.title = Ui.Label(popup.window, "Title", "last_chance_title");
            popup.sidekick = Ui.Panel(popup.window, "Sidekick");
            popup.sidekick.gameObject.AddComponent<CanvasGroup>();
            Ui.Image(popup.sidekick, "SidekickImage");
            popup.livesCounter = Ui.Add<BaseCounter>(popup.window, "Lives");
            popup.livesCounter.counter = popup.livesCounter.gameObject.AddComponent<Text>();
            popup.popFrom = popup.livesCounter.transform;

            popup.action1 = Action(popup, "Video", popup.StartExtendPlayPlacement, "last_chance_video");
            popup.action2 = Action(popup, "Buy", popup.Buy, "last_chance_buy");
            popup.priceCounter = Counter(popup.action2, "Price", App.Store.Resource.hard);
            popup.priceCounter.icon.gameObject.AddComponent<SineFloater>();
            Ui.Button(popup.window, "Cancel", popup.Cancel, "last_chance_cancel");
        }

        static RectTransform Action(WinChancePopup popup, string name, UnityEngine.Events.UnityAction onClick, string term)
        {
            var button = Ui.Button(popup.window, name, onClick, term);
            button.gameObject.AddComponent<CanvasGroup>();
            return (RectTransform)button.transform;
        }

        /// <summary>The soft and hard currency counters (UI.MainResources) that follow the wallet.</summary>
        public static MainResources Resources(Component parent)
        {
            var resources = Ui.Add<MainResources>(parent, "Resources");
            resources.gameObject.AddComponent<CanvasGroup>();
            resources.soft = Counter(resources, "Soft", App.Store.Resource.soft);
            resources.hard = Counter(resources, "Hard", App.Store.Resource.hard);
            return resources;
        }

        /// <summary>A resource's icon and amount (UI.ResourceCounter).</summary>
        public static ResourceCounter Counter(Component parent, string name, App.Store.Resource type)
        {
            var counter = Ui.Add<ResourceCounter>(parent, name);
            counter.type = type;
            counter.icon = Ui.Image(counter, name + "Icon");
            counter.counter = Ui.Text(counter, name + "Count");
            return counter;
        }
    }
}
