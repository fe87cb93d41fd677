/*
 * A serializable holder for a hero type's achievement tracking, holding its total-kills
 * achievement.
 */
using LorvaTor.Achievements;
using System;
using UnityEngine;

namespace App
{
    [Serializable]
    public class HeroAchievements
    {
        [Tooltip("Total kills with this type of hero (throughout many games).")]
        public Achievement kills;
    }
}
