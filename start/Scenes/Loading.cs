// The preloader (UI.LoadingScene) that Scenes shows while a scene loads behind it: a fading screen with
// the progress bar and the percentage.
using UI;

namespace Start
{
    static class LoadingSceneBuilder
    {
        [Scene(LoadingScene.SCENE)]
        static void Build()
        {
            var loading = Ui.Root<LoadingScene>(LoadingScene.SCENE, 100);
            loading.group = Ui.Group(loading, "Screen");
            Ui.Label(loading.group, "LoadingText", "loading");
            loading.progressBar = Ui.Slider(loading.group, "ProgressBar");
            loading.progressText = Ui.Text(loading.group, "Progress");
        }
    }
}
