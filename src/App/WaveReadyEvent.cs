using System;
using UnityEngine.Events;

namespace App
{
    // A wave that can be called early
    [Serializable]
    public class WaveReadyEvent : UnityEvent<Wave> { }
}
