// The credits (UI.Credits): a scroll view whose container (a VerticalLayoutGroup) Credits fills from the
// Credits/* terms with clones of its templates (title, entry, the two logos, the separator), then rolls up
// over `duration` seconds and closes. The templates sit in the scene; Credits hides them when it wakes.
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    static class CreditsScene
    {
        [Scene(Credits.SCENE)]
        static void Build()
        {
            var credits = Ui.Popup<Credits>(Credits.SCENE);
            credits.scrollRect = Ui.Scroll(credits.window, "Scroll");
            credits.scrollContainer = credits.scrollRect.content;
            credits.scrollContainer.gameObject.AddComponent<VerticalLayoutGroup>().spacing = 10;
            var templates = Ui.Panel(credits.window, "Templates");
            credits.titlePrefab = Element(templates, "CreditsTitle", 60, typeof(Text));
            credits.entryPrefab = Element(templates, "CreditsEntry", 40, typeof(Text));
            credits.lorvaTorPrefab = Element(templates, "LorvaTorLogo", 200, typeof(Image));
            credits.lorlelioPrefab = Element(templates, "LorlelioLogo", 200, typeof(Image));
            credits.separatorPrefab = Element(templates, "Separator", 80);
            credits.separatorPrefab.gameObject.SetActive(false);
        }

        static LayoutElement Element(Component parent, string name, float height, params System.Type[] components)
        {
            var element = Ui.Object(parent, name, components).AddComponent<LayoutElement>();
            element.minHeight = height;
            return element;
        }
    }
}
