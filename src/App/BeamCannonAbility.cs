using UnityEngine;

namespace App
{
    /// <summary>
    /// A cannon that holds a beam on one target instead of firing projectiles. The beam goes on
    /// until its target dies or leaves the range, or the tower turns to another target.
    /// </summary>
    public class BeamCannonAbility : CannonAbility
    {
        public Beam beam;

        protected Target target;
        bool attacking;

        protected void Start()
        {
            if (beam != null)
            {
                beam.LaunchAt(null, cannon.output);
            }
        }

        public override bool UseOnTarget(Target target)
        {
            if (attacking && target == this.target)
            {
                return false;
            }

            if (!cannon.CanShoot(target) || (target.position - transform.position).magnitude > range.value)
            {
                return false;
            }

            StopAttack();
            cannon.Shoot();
            this.target = target;
            attacking = true;
            if (beam != null)
            {
                beam.LaunchAt(target, cannon.output);
            }
            OnStartAttack();
            return true;
        }

        // After the Update of the ability: the tower stops asking once it has no target
        protected void LateUpdate()
        {
            if (!attacking)
            {
                return;
            }

            if (target == null)
            {
                StopAttack();
                return;
            }

            var health = target.GetComponent<Health>();
            if ((health != null && health.dead) || (target.position - transform.position).magnitude > range.value)
            {
                StopAttack();
            }
        }

        void StopAttack()
        {
            if (!attacking)
            {
                return;
            }

            OnStopAttack();
            attacking = false;
            target = null;
            if (beam != null)
            {
                beam.LaunchAt(null, cannon.output);
            }
        }

        protected virtual void OnStartAttack()
        {
        }

        protected virtual void OnStopAttack()
        {
        }
    }
}
