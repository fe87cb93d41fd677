using System;
using UnityEngine.Events;

namespace App
{
    // A wave that starts
    [Serializable]
    public class WaveEvent : UnityEvent<Wave> { }
}
