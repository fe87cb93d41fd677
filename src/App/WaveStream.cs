/*
 * An asset holding the ordered waves that WaveSpawner plays.
 */
using UnityEngine;

namespace App
{
    public class WaveStream : ScriptableObject
    {
        public Wave[] waves = new Wave[0];
    }
}
