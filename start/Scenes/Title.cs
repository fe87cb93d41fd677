// The title screen (UI.Title): Play (its label shows "synchronizing" until the save has loaded, then the
// play term) and Settings. The title music, the training tutorial and the training level come from the data.
using UI;

namespace Start
{
    static class TitleScene
    {
        [Scene(Title.SCENE)]
        static void Build()
        {
            var title = Ui.Root<Title>(Title.SCENE);
            title.music = Assets.music.title;
            title.trainingTutorial = Assets.Tutorial("TrainingTutorial");
            title.trainingTutorialLevel = Assets.trainingLevel;
            var play = Ui.Button(title, "Play", title.OnPlayClicked);
            title.text = Ui.Label(play, "PlayText");
            Ui.Button(title, "Settings", title.ShowSettings, "settings");
        }
    }
}
