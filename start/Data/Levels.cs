// The levels as data: the training level (the first level, played with TrainingTutorial) and one more, each
// with its three difficulties. Their level scenes ("Level1", "Level2"), foundations, waves, towers, heroes
// and enemies come with the gameplay part (which owns this file and BuildUnits).
using App;

namespace Start
{
    public static partial class Assets
    {
        static partial void BuildLevels()
        {
            trainingLevel = NewLevel("level1", "Level1", 0);
            levels.Add(trainingLevel);
            levels.Add(NewLevel("level2", "Level2", 1));
        }

        static Level NewLevel(string id, string scene, int starsRequired) => New<Level>(id, level =>
        {
            level.id = id;
            level.scene = scene;
            level.starsRequired = starsRequired;
            for (int d = 0; d < 3; d++)
                level.difficulties.Add(new DifficultyParameters
                {
                    life = 20 - 5 * d,
                    resources = 100,
                    packTier = (PackTier)d,
                    waves = New<WaveStream>(id + "_waves_" + d),
                });
        });
    }
}
