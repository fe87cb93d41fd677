/*
 * Serializable wave data: a wave is a list of spawn groups, each with a delay, a lane name, an
 * optional formation and the units to place.
 */
using UnityEngine;

namespace App
{
    [System.Serializable]
    public class Wave
    {
        [SerializeField]public WaveSpawn[] spawns = new WaveSpawn[0];
    }

    [System.Serializable]
    public class WaveSpawn
    {
        [SerializeField]public float time;
        [SerializeField]public string lane;
        [SerializeField]public WaveFormation formation;
        [SerializeField]public LaneFollower[] units = new LaneFollower[0];
    }
}
