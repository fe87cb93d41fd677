// The settings popup (UI.Settings): the music and sound sliders (SoundControls, each a ToggleSlider: a
// click mutes or restores), the social account switch (GameSocialControls), the achievements button (its
// CanvasGroup dimmed while signed out), the intro, privacy, credits and delete-game buttons, the version
// and Close.
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    static class SettingsScene
    {
        [Scene(Settings.SCENE)]
        static void Build()
        {
            var settings = Ui.Popup<Settings>(Settings.SCENE);
            var window = settings.window;
            Ui.Label(window, "Title", "settings");

            var sound = Ui.Add<SoundControls>(window, "Sound");
            sound.music = Switch(sound, "Music", "settings_music");
            sound.sfx = Switch(sound, "Sfx", "settings_sfx");

            var social = Ui.Add<GameSocialControls>(window, "Social");
            social.toggle = Switch(social, "SocialSwitch", null);
            social.text = Ui.Label(social, "SocialName");
            social.icon = Ui.Image(social, "SocialIcon");

            settings.achievementButton = Ui.Button(window, "Achievements", null, "settings_achievements");
            settings.achievementButtonGroup = settings.achievementButton.gameObject.AddComponent<CanvasGroup>();
            Ui.Button(window, "Intro", settings.OnIntroClick, "settings_intro");
            Ui.Button(window, "Privacy", settings.OnPrivacyClick, "settings_privacy");
            Ui.Button(window, "Credits", settings.LaunchCredits, "settings_credits");
            Ui.Button(window, "DeleteGame", settings.DeleteGame, "settings_delete");
            settings.versionText = Ui.Text(window, "Version");
            Ui.Button(window, "Close", settings.Close, "settings_close");
        }

        // A slider that a click switches off and on again, with its name.
        static ToggleSlider Switch(Component parent, string name, string term)
        {
            var toggle = Ui.Add<ToggleSlider>(parent, name);
            toggle.slider = toggle.gameObject.AddComponent<Slider>();
            Ui.Image(toggle, "Fill");
            if (term != null) Ui.Label(toggle, name + "Text", term);
            return toggle;
        }
    }
}
