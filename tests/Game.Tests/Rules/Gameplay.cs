/*
 * Exercises the level's gameplay rules by assembling towers, cannons, projectiles and enemies from
 * components in each test, then driving frames with Runtime.Frame and World.Run. MakeTower wires a
 * tower the way its prefab holds it, Enemy gives a target with a collider, a lane distance and
 * health, and Kind makes the stat types that upgrades refer to. Each test builds its own objects,
 * runs game time forward and checks values worked out from its setup, so cooldowns and effect
 * lengths are tied to the seconds passed to World.Run.
 */
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.Rules
{
    // The rules the level rests on: stats and their modifiers, tower upgrades, targets, cannons, effects over time.
    public class Gameplay : EngineTest
    {
        /// <summary>
        /// Creates a bare StatType holding only its id; the upgrade test gives the same instance to
        /// an upgrader and to the ability stat it should change.
        /// </summary>
        static StatType Kind(string id)
        {
            var type = ScriptableObject.CreateInstance<StatType>();
            type.id = id;
            return type;
        }

        // A tower as its prefab holds it: the Tower, its state and target manager on the root, and on the turret the
        // follower, the cannon and the ability that uses it.
        static Tower MakeTower<TAttack>(GameObject go, TowerType type = null) where TAttack : CannonAbility
        {
            var turret = go.Child("Turret");
            var tower = go.Add<Tower>(t => t.type = type);
            tower.state = go.Add<TowerState>(s => { s.towerAnimator = go.Add<Animator>(); s.kidAnimator = turret.Add<Animator>(); });
            tower.state.towerAnimator.Play("Idle"); // its controller's default state
            tower.targetManager = go.Add<TargetManager>();
            tower.targetFollower = turret.Add<TargetFollower>();
            // Rate 2 gives the 0.5 second cooldown (1 / rate) that the target test waits for; the
            // cannon and its output are both the turret's transform, so aim and muzzle share it.
            var cannon = turret.Add<Cannon>(c => { c.cannon = c.output = turret.transform; c.rate = new Stat(2); });
            // The attack is a type parameter so the same wiring yields a plain CannonAbility, an
            // archer or a light beam, each given only the cannon it fires.
            tower.attack = turret.Add<TAttack>(a => a.cannon = cannon);
            return tower;
        }

        // An enemy somewhere on its lane: what towers aim at, hit and slow down.
        static Health Enemy(Vector3 position, float toEnd = 10)
        {
            var go = new GameObject("Enemy");
            go.transform.position = position;
            // Target is what the TargetManager can choose, the collider lets it be found within
            // range, and distanceToEnd is what the target test expects towers to rank by.
            go.Add<Target>();
            go.Add<SphereCollider>();
            go.Add<LaneFollower>(l => l.distanceToEnd = toEnd);
            return go.Add<Health>();
        }

        [Fact]
        public void A_stat_follows_its_value_and_percent_modifiers_on_base_and_total_as_they_come_and_go()
        {
            var stat = new Stat(10);
            var flat = new StatModifier(5, StatModifierMode.Value, StatModifierTarget.Base);
            var boost = new StatModifier(0.5f, StatModifierMode.Percent, StatModifierTarget.Base);
            var total = new StatModifier(0.1f, StatModifierMode.Percent, StatModifierTarget.Total);
            var bonus = new StatModifier(3, StatModifierMode.Value, StatModifierTarget.All);

            // Worked through: base 10 plus flat 5 is 15; the 50% base boost adds half of the base
            // value 10, giving 20; the 10% total makes 22; the All bonus of 3 comes after that,
            // giving 25. Without flat the same order gives (10 + 5) × 1.1 + 3 = 19.5, which shows
            // the bonus is added after the total percent, since (20 + 3) × 1.1 would be 25.3.
            stat.AddModifier(flat);
            Assert.Equal(15f, stat.value, 3);
            stat.AddModifier(boost);
            Assert.Equal(20f, stat.value, 3); // a base percent counts on the base value only
            stat.AddModifier(total);
            Assert.Equal(22f, stat.value, 3);
            stat.AddModifier(bonus);
            Assert.Equal(25f, stat.value, 3);
            stat.RemoveModifier(flat);
            Assert.Equal(19.5f, stat.value, 3);
            stat.RemoveModifier(boost);
            stat.RemoveModifier(total);
            stat.RemoveModifier(bonus);
            Assert.Equal(10f, stat.value, 3);
        }

        [Fact]
        public void A_tower_level_upgrade_applies_its_stat_upgrader_to_the_built_tower_until_the_last_level()
        {
            var damage = Kind("damage");
            var range = Kind("range");
            var type = ScriptableObject.CreateInstance<TowerType>();
            // Two levels of upgrade: the first adds 2 to damage's base, the second adds 50% to
            // range's base; the test makes three upgrade calls to check that the third is refused
            // at the last level.
            type.levelUpgraders = new[]
            {
                new StatUpgrader { cost = 20, upgrades = new[] { new StatUpgrade { statType = damage, statModifier = new StatModifier(2, StatModifierMode.Value, StatModifierTarget.Base) } } },
                new StatUpgrader { cost = 30, upgrades = new[] { new StatUpgrade { statType = range, statModifier = new StatModifier(0.5f, StatModifierMode.Percent, StatModifierTarget.Base) } } },
            };
            // The prefab sits under an inactive parent so it never wakes; the tower that
            // SpawnTower builds is a separate object, and the prefab's archer keeping damage 1
            // shows the upgrades reach only the built one.
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var prefab = prefabs.Child("Archer");
            var archer = (ArcherCannonAbility)MakeTower<ArcherCannonAbility>(prefab, type).attack;
            archer.damage.type = damage;
            archer.range.type = range;
            type.prefab = prefab.transform;

            var foundation = new GameObject("Foundation").AddComponent<TowerFoundation>();
            foundation.SpawnTower(type);
            var built = foundation.tower.GetComponentInChildren<ArcherCannonAbility>();
            for (int i = 0; i < 3; i++) foundation.UpgradeTowerLevel();

            Assert.Equal(2, foundation.tower.level);
            Assert.False(foundation.tower.CanUpgradeLevel());
            // From the archer's defaults of damage 1 and range 5: 1 + 2 = 3 and 5 × 1.5 = 7.5.
            Assert.Equal(3f, built.damage.value, 3);
            Assert.Equal(7.5f, built.range.value, 3);
            Assert.Equal(1f, archer.damage.value, 3);
        }

        [Fact]
        public void A_tower_takes_the_target_in_range_nearest_its_lane_end_and_lets_go_out_of_range()
        {
            // Both candidates in range sit 3 units from the tower, so distance cannot decide:
            // distanceToEnd 4 must win over 12, while the enemy 9 units away is past the radius of
            // 5 despite its distanceToEnd of 1.
            var tower = MakeTower<CannonAbility>(new GameObject("Tower"));
            var near = Enemy(new Vector3(3, 0, 0), toEnd: 4);
            var far = Enemy(new Vector3(0, 0, -3), toEnd: 12);
            Enemy(new Vector3(0, 0, 9), toEnd: 1); // nearer the end, but out of range
            var cannon = tower.GetComponentInChildren<Cannon>();

            // Waiting until the cannon is on cooldown means a shot has been fired, so targeting
            // has settled by then.
            Assert.True(World.Run(() => cannon.isOnCooldown(), 2), "the tower turns to its target and shoots");
            Assert.Equal(near.GetComponent<Target>(), tower.targetFollower.target);
            Assert.Equal(5f, tower.targetManager.radius, 3);

            // One frame is enough for a dead target to be replaced by the next candidate in range.
            near.Die();
            Runtime.Frame();
            Assert.Equal(far.GetComponent<Target>(), tower.targetFollower.target);

            // At 7 units the last enemy is past the radius of 5, and the follower's target must
            // then be cleared rather than kept.
            far.transform.position = new Vector3(0, 0, -7);
            Runtime.Frame();
            Assert.True(tower.targetFollower.target == null);
        }

        [Fact]
        public void A_cannons_cooldown_and_ammo_gate_its_shots_and_range_and_angle_its_aim()
        {
            var turret = new GameObject("Turret");
            var cannon = turret.Add<Cannon>(c =>
            {
                c.cannon = c.output = turret.transform;
                c.rate = new Stat(2);
                c.ammo = new Stat(3);
                c.ammoMaximum = new Stat(3);
                c.ammoRechargeRate = new Stat(0.5f);
            });
            var ability = turret.Add<CannonAbility>(a => a.cannon = cannon);
            var target = new GameObject("Enemy").AddComponent<Target>();
            target.transform.position = new Vector3(0, 0, 3);
            Runtime.Frame();

            // Timeline with cooldown 0.5 s and 3 ammo: shot at 0 s, refused at once, shot at 0.5
            // s, refused at 0.8 s, shot at 1.1 s using the last round, refused at 1.7 s; by 2.7 s
            // more than the 2 s one round takes at recharge rate 0.5 have passed.
            Assert.True(ability.UseOnTarget(target));
            Assert.False(ability.UseOnTarget(target)); // cooling down for 1 / rate
            World.Run(0.5f);
            Assert.True(ability.UseOnTarget(target));
            World.Run(0.3f);
            Assert.False(ability.UseOnTarget(target));
            World.Run(0.3f);
            Assert.True(ability.UseOnTarget(target));
            World.Run(0.6f);
            Assert.False(ability.UseOnTarget(target)); // no ammo left
            World.Run(1f);
            // Distance 6 fails on range and -3 on lying behind the turret; both are tried after a
            // round has come back, so only the aim decides.
            target.transform.position = new Vector3(0, 0, 6);
            Assert.False(ability.UseOnTarget(target)); // out of range
            target.transform.position = new Vector3(0, 0, -3);
            Assert.False(ability.UseOnTarget(target)); // behind
            target.transform.position = new Vector3(0, 0, 3);
            Assert.True(ability.UseOnTarget(target)); // one ammo back after 1 / ammoRechargeRate
        }

        [Fact]
        public void A_shot_that_lasts_takes_its_ammo_once()
        {
            var turret = new GameObject("Turret");
            var cannon = turret.Add<Cannon>(c =>
            {
                c.cannon = c.output = turret.transform;
                // A shot that lasts a full second spans many frames; the check is that ammo drops
                // by one for it, not once a frame.
                c.shootDuration = 1;
                c.ammo = new Stat(3);
                c.ammoMaximum = new Stat(3);
            });
            // The first frame wakes the cannon before its ammo is read.
            Runtime.Frame();
            float ammo = cannon.ammo.value;
            cannon.Shoot();
            World.Run(1.5f);
            Assert.False(cannon.isShooting());
            Assert.Equal(ammo - 1, cannon.ammo.value);
        }

        [Fact]
        public void A_lane_node_in_a_straight_line_offsets_square_to_the_lane_as_its_end_does()
        {
            // Nodes at (0,0,0), (1,0,2) and (2,0,4) lie on one straight line, so the middle node
            // runs in the same direction as the end node and should place an offset the same way.
            var nodes = new LaneNode[3];
            for (int i = 0; i < 3; i++)
            {
                nodes[i] = new GameObject("Node" + i).AddComponent<LaneNode>();
                nodes[i].transform.position = new Vector3(i, 0, 2 * i);
            }
            nodes[0].next = nodes[1];
            nodes[1].previous = nodes[0];
            nodes[1].next = nodes[2];
            nodes[2].previous = nodes[1];

            var offset = new Vector3(1.5f, 0.5f, 0);
            // Taking each result relative to its own node's position leaves only the offset
            // direction to compare.
            var middle = nodes[1].GetPositionWithOffset(offset) - nodes[1].transform.position;
            var end = nodes[2].GetPositionWithOffset(offset) - nodes[2].transform.position;
            Assert.True(middle == end, middle.ToString());
        }

        [Fact]
        public void Damage_over_time_restarts_for_its_source_and_runs_out_and_a_stun_keeps_the_longer_and_runs_out()
        {
            // With 10 drained over 2 s at 5 a second, one second leaving 15 means the enemy starts
            // at 20 health.
            var enemy = Enemy(Vector3.zero);
            var lane = enemy.GetComponent<LaneFollower>();
            var tower = new GameObject("Archer").transform;
            Runtime.Frame();

            Assert.True(HealthChangerOverTime.Apply(enemy, -10, 2, tower));
            World.Run(1);
            Assert.Equal(15f, enemy.Value, 1);
            // Applying again from the same tower restarts the 2 s run rather than stacking: the
            // next 2.2 s take exactly 10 more, down to 5, and the component is gone afterwards.
            HealthChangerOverTime.Apply(enemy, -10, 2, tower);
            World.Run(2.2f);
            Assert.Equal(5f, enemy.Value, 1);
            Assert.Null(enemy.GetComponent<HealthChangerOverTime>());

            // A 1 s stun followed by a 0.5 s one keeps the longer: the lane is still paused at 0.9
            // s and free at 1.1 s, when the stun component has been removed.
            Assert.True(StunEffect.Apply(enemy, 1, tower));
            StunEffect.Apply(enemy, 0.5f, tower);
            World.Run(0.9f);
            Assert.True(lane.paused);
            World.Run(0.2f);
            Assert.False(lane.paused);
            Assert.Null(enemy.GetComponent<StunEffect>());
        }

        [Fact]
        public void The_advanced_light_beams_damage_bonus_grows_to_its_maximum_over_its_time()
        {
            var tower = MakeTower<LightAdvancedCannonAbility>(new GameObject("Light"));
            var light = (LightAdvancedCannonAbility)tower.attack;
            // A linear curve makes the bonus grow evenly; 4 seconds is past the 3 seconds of
            // growth, so the modifier must sit at its maximum of 0.5.
            light.accumulatorCurve = AnimationCurve.Linear(0, 0, 1, 1);
            light.accumulatorMax = new Stat(0.5f); // with the 3 seconds of accumulatorMaxTime
            // High health keeps the enemy alive the whole run, so the beam never loses its target.
            Enemy(new Vector3(0, 0, 3)).health = new Stat(1000);

            World.Run(4);
            Assert.Equal(0.5f, light.accumulatorDamageModifier.value, 3);
        }

        // A scene run on its own: no sound service is bound
        [Fact]
        public void A_projectile_explodes_and_a_pickup_is_taken_without_the_sound_service()
        {
            // A one-sample clip gives each sound field a value, so the code that plays sounds is
            // reached with no sound service bound.
            var sound = AudioClip.Create("Sound", 1, 1, 44100, false);
            var shell = new GameObject("Shell").Add<ParabolaProjectile>(p => p.shootingSound = p.impactSound = sound);
            var pickup = new GameObject("Candy").Add<ResourcePickup>(p => p.pickUpSound = sound);
            bool exploded = false;
            shell.onExplode.AddListener(p => exploded = true);
            Runtime.Frame();

            shell.LaunchAt(new Vector3(0, 0, 3));
            pickup.StartAutoPick(3, 0.1f);
            World.Run(2);
            Assert.True(exploded);
            // Unity's overloaded == reports destroyed objects as null, so this checks both were
            // destroyed.
            Assert.True(shell == null && pickup == null); // scaled out and removed
        }
    }
}
