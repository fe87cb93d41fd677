/*
 * Tower unit that, every frame, sizes its target search to the attack range, picks a target and
 * drives its animation state. It goes idle with no target, passes through standby when a target
 * appears, and attacks when the ability fires. Level and bonus are two separate upgrade tracks,
 * each indexing its own upgrader array on the tower type.
 */
using UnityEngine;

namespace App
{
    public class Tower : Unit<TowerType>, UpgradableBonus
    {
        public TowerState state;
        public TargetManager targetManager;
        public TargetFollower targetFollower;
        public Ability attack;
        public int level;
        public int bonus;

        Target target;

        protected void Update()
        {
            // Radius is refreshed every frame so any change in attack range applies on the next
            // search.
            targetManager.radius = attack.GetRange();
            target = targetManager.GetTarget();
            targetFollower.target = target;

            if (target == null)
            {
                if (!state.IsIdle())
                {
                    state.SetIdle();
                }

                return;
            }

            // Resume from idle
            if (state.IsIdle())
            {
                state.SetStandby();
                return;
            }

            // Any other animator state, such as one still in transition, skips the attack until
            // the animator settles.
            if (!state.IsStandby() && !state.IsAttack())
            {
                return;
            }

            // Only a successful use sets the animation speed and enters the attack state.
            if (attack.UseOnTarget(target))
            {
                state.SetAttackSpeed(attack.GetSpeed());
                state.SetAttack();
            }
        }
        
        void OnDrawGizmos()
		{
            if (target != null)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawLine(target.position, transform.position);
            }
        }

        /// <summary>
        /// Applies the upgrader at index level, then increments, so level counts the upgrades
        /// applied; with 3 upgraders, levels 0 to 2 upgrade and level 3 returns false.
        /// </summary>
        public virtual bool UpgradeLevel()
        {
            if (!CanUpgradeLevel())
            {
                return false;
            }

            type.levelUpgraders[level].Upgrade(transform);
            level++;

            return true;
        }

        public bool CanUpgradeLevel()
        {
            return level >= 0 && level < type.levelUpgraders.Length;
        }

        /// <summary>
        /// Same scheme as UpgradeLevel, using bonusUpgraders and the bonus counter.
        /// </summary>
        public virtual bool UpgradeBonus()
        {
            if (!CanUpgradeBonus())
            {
                return false;
            }

            type.bonusUpgraders[bonus].Upgrade(transform);
            bonus++;

            return true;
        }

        public bool CanUpgradeBonus()
        {
            return bonus >= 0 && bonus < type.bonusUpgraders.Length;
        }
    }
}
