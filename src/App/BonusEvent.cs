using System;
using UnityEngine;
using UnityEngine.Events;

namespace App
{
    // The bonus of a wave called early, and what called it
    [Serializable]
    public class BonusEvent : UnityEvent<int, Transform> { }
}
