// The levels as data: the training level (the first level, played with TrainingTutorial) on one lane, and one
// more on two lanes, each with its three difficulties and a few short waves of the grunt and the brute, so a
// level is won in a couple of minutes; the second is lost when nothing stops its enemies (their lives add up
// to more than its own), and it asks for three stars, so the map locks it after a first win that lost lives.
// Their scenes ("Level1", "Level2") are start/Scenes/Levels.cs; a spawn's lane is the name of a Lane object there.
using App;
using UnityEngine;

namespace Start
{
    public static partial class Assets
    {
        static partial void BuildLevels()
        {
            var pair = New<WaveFormation>("Pair", f => f.spacing = new Vector3(0.8f, 0, 0));
            trainingLevel = NewLevel("level1", "Level1", 0, 20, New<WaveStream>("level1_waves", s => s.waves = new[]
            {
                NewWave(NewSpawn(0, "Lane1", pair, 0, 0)),
                NewWave(NewSpawn(2, "Lane1", pair, 0, 0), NewSpawn(3, "Lane1", null, 0)),
                NewWave(NewSpawn(2, "Lane1", pair, 0, 1)),
            }));
            levels.Add(trainingLevel);
            levels.Add(NewLevel("level2", "Level2", 3, 10, New<WaveStream>("level2_waves", s => s.waves = new[]
            {
                NewWave(NewSpawn(0, "Lane1", pair, 0, 0), NewSpawn(0, "Lane2", null, 0)),
                NewWave(NewSpawn(2, "Lane1", null, 1), NewSpawn(3, "Lane2", pair, 0, 0)),
                NewWave(NewSpawn(2, "Lane2", pair, 0, 1), NewSpawn(3, "Lane1", null, 1)),
            })));
        }

        static Wave NewWave(params WaveSpawn[] spawns) => new Wave { spawns = spawns };

        // Enemies by their index in enemies, spawned together time seconds after the previous spawn
        static WaveSpawn NewSpawn(float time, string lane, WaveFormation formation, params int[] units) => new WaveSpawn
        {
            time = time,
            lane = lane,
            formation = formation,
            units = System.Array.ConvertAll(units, i => enemies[i]),
        };

        static Level NewLevel(string id, string scene, int starsRequired, int life, WaveStream waves) => New<Level>(id, level =>
        {
            level.id = id;
            level.scene = scene;
            level.starsRequired = starsRequired;
            for (int d = 0; d < 3; d++)
                level.difficulties.Add(new DifficultyParameters
                {
                    life = life - life / 4 * d,
                    resources = 100 - 20 * d,
                    packTier = (PackTier)d,
                    maxTowerLevel = 2,
                    timeBetweenWaves = 10,
                    waves = waves,
                });
        });
    }
}
