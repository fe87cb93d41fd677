using UnityEngine;

namespace App
{
    // A kind of enemy: the icon of the wave previews and the achievements of its kills
    public class EnemyType : ScriptableObject
    {
        public Sprite icon;
        public EnemyAchievements achievements = new EnemyAchievements();
    }
}
