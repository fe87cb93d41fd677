// The tutorial types: one per tutorial class of the game (TutorialManager finds the class by the type's
// name), with the steps its Step_<id> methods walk. A step is "auto" when the class's own code calls Next
// (a trigger, an event), "dialog" when a tap on the dialog moves on; "-" shows no dialog (the step waits
// silently, or the class shows the dialog itself). Each dialog shows the term Tutorial/tuto_<id>.
using System.Collections.Generic;
using App;

namespace Start
{
    public static partial class Assets
    {
        static void BuildTutorials()
        {
            tutorials = new List<TutorialType>
            {
                Tutorial("TrainingTutorial", "training", "welcome", "welcome_1", "welcome_2", "foundations:auto", "tower_1:auto",
                    "tower_2:auto", "start_waves_1", "start_waves_2:auto", "start_waves_3:auto", "resources_pickup:auto-", "second_tower"),
                Tutorial("HeroTutorial", "hero", "hero_intro_1", "hero_move_1:auto", "hero_move_2:auto"),
                Tutorial("AuraTutorial", "aura", "hero_aura_1", "hero_aura_2", "hero_aura_3", "hero_aura_4"),
                Tutorial("LevelUpTutorial", "levelUp", "tower_level_up_0:auto-", "tower_level_up_1", "tower_level_up_2:auto",
                    "tower_level_up_3:auto", "tower_level_up_4", "tower_level_up_5", "tower_level_up_6:auto"),
                Tutorial("LevelSelectTutorial", "levelSelect", "level_select_1", "level_select_2", "level_select_3:auto", "loadout_1", "loadout_2"),
                Tutorial("PackTutorial", "pack", "package_0:auto-", "package_1:auto", "package_2:auto", "package_speedup_1",
                    "package_speedup_2", "package_speedup_3", "package_speedup_4:auto", "package_speedup_5:auto", "package_workshop:auto"),
                Tutorial("WorkshopTutorial", "workshop", "workshop_hero_1", "workshop_hero_2", "workshop_hero_3", "workshop_hero_4:auto"),
                Tutorial("UpgradeHeroTutorial", "upgradeHero", "upgrade_hero_1:auto", "upgrade_tower_2", "upgrade_end"),
                Tutorial("UpgradeTowerTutorial", "upgradeTower", "upgrade_tower_1:auto", "upgrade_tower_2", "upgrade_end"),
                Tutorial("UpgradeAbilityTutorial", "upgradeAbility", "upgrade:auto", "upgrade_end"),
                Tutorial("AchievementTutorial", "achievements", "achievements_1", "achievements_2"),
                Tutorial("DailyRewardTutorial", "dailyReward", "dailyReward_0:auto-", "dailyReward_1:auto", "dailyReward_3"),
                Tutorial("MissionTutorial", "mission", "mission_0:auto-", "mission_1:auto", "mission_2", "mission_3:auto"),
            };
        }

        // "id", "id:auto" or "id:auto-" (no dialog).
        static TutorialType Tutorial(string stateClass, string id, params string[] steps) => New<TutorialType>(stateClass, type =>
        {
            type.id = id;
            foreach (var step in steps)
            {
                var parts = step.Split(':');
                type.steps.Add(new TutorialStep
                {
                    id = parts[0],
                    type = parts.Length > 1 ? TutorialStep.StepType.auto : TutorialStep.StepType.dialog,
                    showDialog = !step.EndsWith("-"),
                });
            }
        });
    }
}
