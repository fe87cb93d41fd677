using System;
using UnityEngine;
using UnityEngine.Events;

namespace App
{
    // An effect put on an enemy (first) by a source (second)
    [Serializable]
    public class EnemyEvent : UnityEvent<Transform, Transform> { }
}
