/*
 * A kills achievement for each enemy type, serialized into its EnemyType.
 */
using LorvaTor.Achievements;
using System;
using UnityEngine;

namespace App
{
    [Serializable]
    public class EnemyAchievements
    {
        [Tooltip("Total kills of this type of enemy (throughout many games).")]
        public Achievement killTotal;
    }
}
