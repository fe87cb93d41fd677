/*
 * Two tutorial steps: the first spotlights the dialog without darkening its centre, and the second
 * clears the centre and spotlights the icon of the achievements menu button.
 */
using LorvaTor;
using UnityEngine;

namespace App
{
    public class AchievementTutorial : BaseHubTutorial
    {
        void Step_achievements_1()
        {
            scene.Spotlight2D(scene.dialog.transform);
            scene.spot.DarkenCenter(false);
        }

        void Step_achievements_2()
        {
            var mainMenuButton = hub.menu.GetByIndex(UI.Achievements.SECTION_INDEX);
            scene.spot.ClearCenter();
            scene.Spotlight2D(mainMenuButton.icon.transform);
        }
    }
}
