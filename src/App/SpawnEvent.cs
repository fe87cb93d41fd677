using System;
using UnityEngine;
using UnityEngine.Events;

namespace App
{
    // Enemies that appeared together
    [Serializable]
    public class SpawnEvent : UnityEvent<Transform[]> { }
}
