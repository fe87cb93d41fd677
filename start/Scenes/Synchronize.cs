// The waiting screen (UI.Synchronize) that TapjoyPlacements pushes while a rewarded video or an
// interstitial loads and plays: the game stops under it, and a message (the caller's term) fades in.
using UI;

namespace Start
{
    static class SynchronizeScene
    {
        [Scene(Synchronize.SCENE)]
        static void Build()
        {
            var sync = Ui.Root<Synchronize>(Synchronize.SCENE, 90);
            sync.messageContainer = Ui.Group(sync, "Message");
            sync.localize = Ui.Label(sync.messageContainer, "MessageText");
            sync.message = sync.localize.GetComponent<UnityEngine.UI.Text>();
        }
    }
}
