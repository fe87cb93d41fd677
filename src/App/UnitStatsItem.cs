/*
 * StatsBoxItem subtype whose only member is an empty Start method.
 */
using UnityEngine;
using UI;

namespace App
{
    public class UnitStatsItem : StatsBoxItem
    {
        private void Start()
        {
        }
    }
}
