/*
 * Apply finds or adds one changer per source and calls Refresh, which resets amount, duration and
 * source. Each Update applies amount * step / totalDuration, so the shares add up to amount over
 * the duration. LateUpdate removes the changer and its effect once the duration runs out.
 * onEnemyApply is static, shared by every changer.
 */
using UnityEngine;

namespace App
{
    /// <summary>
    /// Spreads a change of health (negative: damage, positive: heal) over a duration, armour aside.
    /// Applying it again from the same source starts it over instead of adding a second one.
    /// </summary>
    public class HealthChangerOverTime : MonoBehaviour
    {
        [HideInInspector]
        public static EnemyEvent onEnemyApply = new EnemyEvent();

        public float amount;
        public float duration = 1;
        Health health;
        Transform source, vfx;
        float totalDuration;

        public void Refresh(Health health, float amount, float duration, Transform source, Transform vfxPrefab = null)
        {
            this.health = health;
            this.amount = amount;
            this.duration = duration;
            this.source = source;
            // totalDuration stays fixed as the divisor while duration counts down.
            totalDuration = duration;
            // A zero or negative duration applies it all at once. Update then finds no step, and
            // that frame's LateUpdate removes the changer.
            if (duration <= 0)
            {
                health.Modify(amount, source, true);
            }
            // One effect per changer; a refresh keeps the existing one.
            if (vfxPrefab != null && vfx == null)
            {
                var target = GetComponent<Target>();
                vfx = Instantiate(vfxPrefab, target != null ? target.position : transform.position, Quaternion.identity);
                vfx.SetParent(transform, true);
            }
        }

        void Update()
        {
            // The last step is clamped. With amount -30 and duration 1, a 0.02 s frame deals -0.6.
            // With 0.01 s left, a 0.02 s frame deals -0.3, so the total stays -30.
            float step = Mathf.Min(Time.deltaTime, duration);
            duration -= Time.deltaTime;
            if (step > 0)
            {
                health.Modify(amount * step / totalDuration, source, true);
            }
        }

        void LateUpdate()
        {
            if (duration <= 0)
            {
                Remove();
            }
        }

        void Remove()
        {
            if (vfx != null)
            {
                Destroy(vfx.gameObject);
            }
            Destroy(this);
        }

        public static bool Apply(Component target, float amount, float duration, Transform source, Transform vfxPrefab = null)
        {
            if (target == null)
            {
                return false;
            }

            var health = target.GetComponent<Health>();
            if (health == null)
            {
                return false;
            }

            HealthChangerOverTime changer = null;
            foreach (var c in target.GetComponents<HealthChangerOverTime>())
            {
                // A changer is matched by reference to its source; a null source matches a changer
                // whose source is null.
                if (c != null && c.source == source)
                {
                    changer = c;
                    break;
                }
            }
            if (changer == null)
            {
                changer = target.gameObject.AddComponent<HealthChangerOverTime>();
            }

            changer.Refresh(health, amount, duration, source, vfxPrefab);
            onEnemyApply.Invoke(target.transform, source);
            return true;
        }
    }
}
