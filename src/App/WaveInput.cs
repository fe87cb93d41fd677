/*
 * Data for one wave on one lane: its enemy types, a count for each type and its spawn entries.
 */
using UnityEngine;
using System.Collections.Generic;

namespace App
{
    public class WaveInput
    {
        public Wave wave;
        public Lane lane;
        public List<EnemyType> enemyTypes = new List<EnemyType>();
        public Dictionary<EnemyType, int> enemyCounts = new Dictionary<EnemyType, int>();
        public List<WaveSpawn> spawns = new List<WaveSpawn>();
    }
}
