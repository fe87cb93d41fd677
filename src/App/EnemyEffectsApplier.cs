/*
 * Once, just after start, puts a slow, an armour change and a damage-over-time effect on every
 * enemy in the scene. Each effect lasts effectsDuration seconds and shows its own visual.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace App {

    public class EnemyEffectsApplier : MonoBehaviour {
        public Transform slowVfx;
        public Transform dotVfx;
        public Transform weakenVfx;

        public float effectsDuration = 9999999f;

        void Start() {
            StartCoroutine(Init());
        }

        IEnumerator Init() {
            // Waits one frame so that objects created during the same start-up frame exist before
            // the search.
            yield return null;

            foreach (Enemy enemy in FindObjectsOfType<Enemy>()) {
                LaneFollowerSpeedChanger.Apply(enemy.transform, new StatModifier(0, StatModifierMode.Value, StatModifierTarget.Modified), effectsDuration, transform, slowVfx);
                HealthArmorChanger.Apply(enemy.transform, new StatModifier(0, StatModifierMode.Value, StatModifierTarget.Modified), effectsDuration, transform, weakenVfx);
                HealthChangerOverTime.Apply(enemy.transform, 1, effectsDuration, transform, dotVfx);
            }
        }

    }

}
