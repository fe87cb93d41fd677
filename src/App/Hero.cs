/*
 * Drives a hero every frame. It sizes the target search to its leash radius plus attack range and
 * centres the search on the movement anchor. It then attacks, walks toward the target, returns to
 * the anchor or idles, and sets the matching animation. The anchor snaps to the nearest lane at
 * start and after each teleport. Bonus upgraders from the hero's type are applied one at a time,
 * in order.
 */
using LorvaTor;
using UnityEngine;

namespace App
{
    public class Hero : Unit<HeroType>, UpgradableBonus
    {
        public HeroState state;
        public TargetManager targetManager;
        public TargetFollower targetFollower;
        public Ability attack;
        public TeleportAbility teleport;
        public HeroMovement movement;
        [ReadOnly]
        public int bonus = 0;

        Target target;

        void Start()
        {
            if (teleport != null)
                teleport.onComplete.AddListener(OnTeleportComplete);
            // Runs once at start so the anchor snaps from the spawn position to the nearest lane.
            OnTeleportComplete();
        }

        protected void Update()
        {
            // A leash of 3 plus a range of 1.5 searches within 4.5.
            targetManager.radius = movement.radius.value + attack.GetRange();
            // The collider centre is in local space, so the world offset to the anchor is rotated
            // by the inverse of the hero's rotation.
            targetManager.rangeCollider.center = Quaternion.Inverse(transform.rotation) * (movement.center - transform.position);
            target = targetManager.GetTarget();
            if (target == null) {
                if (movement.MoveTowardsCenter()) {
                    targetFollower.SetTargetPosition(movement.center);
                    state.SetWalk(movement.GetSpeed());

                } else {
                    targetFollower.SetTargetPosition(Vector3.zero);
                    state.SetIdle();
                }
            } else {
                targetFollower.SetTarget(target);
                if (attack.UseOnTarget(target)) {
                    state.SetAttack(attack.GetSpeed());
                } else if (!state.IsAttack() && movement.MoveInRangeOf(target.transform.position, attack.GetRange())) {
                    state.SetWalk(movement.GetSpeed());
                }
            }
        }

        public void OnTeleportComplete()
        {
            movement.center = Lane.GetPositionOnCloserLane(transform.position);
        }

        public virtual bool UpgradeBonus()
        {
            if (!CanUpgradeBonus())
                return false;
            // bonus indexes the next upgrader; each successful call applies one and advances.
            type.bonusUpgraders[bonus].Upgrade(transform);
            bonus++;
            return true;
        }

        public bool CanUpgradeBonus()
        {
            // True while upgraders remain; with three upgraders, bonus values 0 to 2 pass.
            return bonus >= 0 && bonus < type.bonusUpgraders.Length;
        }
    }
}
