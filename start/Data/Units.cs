// The units as data, in their plainest working form: a tower for each cannon ability of the game (the
// advanced ones too), a hero for each close-combat ability and aura, two enemies, and the projectiles and
// resource pickups they use. Towers and heroes are built by two shared builders, as their prefabs held them:
// - a tower: the Tower with its TowerState (the tower's animator and the kid's), TargetManager, attack ability
//   and the animator event handler on the root, whose Attack clip sends Shoot (the handler calls the
//   ability's OnAnimationAttackEvent); on the Turret the TargetFollower and the Cannon;
// - a hero: the Hero with its HeroState, TargetManager (guarding the point its Range child marks),
//   TargetFollower, close-combat attack (the kid's Attack clip sends Attack to its event handler; at its end
//   the animators go back to Idle), teleport, movement and aura, and a collider that takes the player's taps;
// - an enemy: LaneFollower, Health, Target, Enemy with its EnemyType, ResourceDropper and a collider.
// Every Stat of a unit gets the StatType named after its field (term "Stats/stat_" + id). The Hud's own
// prefabs (wave indicator, range circle) are made here too, as data is made before any scene loads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using App;
using UnityEngine;

namespace Start
{
    public static partial class Assets
    {
        public static List<LaneFollower> enemies;
        static Dictionary<string, StatType> statTypes;
        static Projectile bullet, shell;
        static ParabolaProjectile cluster;
        static ResourcePickup candy;
        static Transform auraVfx;
        static ParticleSystem teleportVfx;

        static partial void BuildUnits()
        {
            statTypes = new Dictionary<string, StatType>();
            candy = NewPickup();
            bullet = NewProjectile<AimingProjectile>("Bullet");
            shell = NewProjectile<ParabolaProjectile>("Shell");
            cluster = NewProjectile<ParabolaProjectile>("Cluster");
            auraVfx = NewVfx("AuraVfx", true).transform;
            teleportVfx = NewVfx("TeleportVfx", false);

            NewTower<ArcherCannonAbility>("archer", 10, "damage", a => { a.damage.baseValue = 4; a.dotDamage.baseValue = 1; });
            NewTower<BaseballCannonAbility>("baseball", 15, "damage", a => { a.damage.baseValue = 5; a.damageAOE.baseValue = 1.5f; });
            NewTower<BaseballAdvancedCannonAbility>("baseball_advanced", 25, "damage", a => { a.damage.baseValue = 6; a.dropChance.baseValue = 0.3f; });
            NewTower<EngineerCannonAbility>("engineer", 15, "damage", a => { a.damage.baseValue = 4; a.weaken.baseValue = 1; a.weakenDuration.baseValue = 3; });
            NewTower<FireworkCannonAbility>("firework", 20, "damage", a => { a.projectilePrefab = shell; a.clusterPrefab = cluster; a.damage.baseValue = 4; a.damageRadius.baseValue = 2; a.clusterQuantity.baseValue = 3; });
            NewTower<FireworkAdvancedCannonAbility>("firework_advanced", 30, "damage", a => { a.projectilePrefab = shell; a.clusterPrefab = cluster; a.damage.baseValue = 4; a.damageRadius.baseValue = 2; a.clusterQuantity.baseValue = 3; a.mortarQuantity.baseValue = 3; });
            NewTower<GlueCannonAbility>("glue", 15, "slow", a => { a.damage.baseValue = 2; a.slow.baseValue = 0.4f; a.stunChance.baseValue = 0.1f; });
            NewTower<GlueAdvancedCannonAbility>("glue_advanced", 25, "dotDamage", a => { a.dotDamage.baseValue = 3; a.stinkDamage.baseValue = 1; });
            NewTower<LightCannonAbility>("light", 20, "damage", a => { a.damage.baseValue = 5; a.criticalChance.baseValue = 0.2f; a.criticalMultiplier.baseValue = 2; });
            NewTower<LightAdvancedCannonAbility>("light_advanced", 30, "damage", a => { a.damage.baseValue = 6; a.slow.baseValue = 0.3f; a.accumulatorMax.baseValue = 1; AddBeam(a); });
            NewTower<SoccerGasAbility>("soccer", 20, "dotDamage", a => { a.dotDamage.baseValue = 3; a.range.baseValue = 4; });
            NewTower<SoccerAdvancedGasAbility>("soccer_advanced", 30, "damage", a => { a.damage.baseValue = 3; a.range.baseValue = 4; a.livingBombDamage.baseValue = 10; });
            NewTower<StaplerCannonAbility>("stapler", 20, "damage", a => { a.damage.baseValue = 3; a.cannon.rate.baseValue = 2; a.overdriveMax.baseValue = 1; AddBarrels(a); });
            NewTower<StaplerAdvancedCannonAbility>("stapler_advanced", 30, "damage", a => { a.damage.baseValue = 3; a.cannon.rate.baseValue = 2; a.freeAmmoChance.baseValue = 0.3f; AddBarrels(a); });

            NewHero<FighterAttackAbility>("fighter", true, a => { a.damage.baseValue = 6; a.criticalChance.baseValue = 0.2f; a.criticalMultiplier.baseValue = 2; });
            NewHero<CommandoAttackAbility>("commando", false, a => { a.damage.baseValue = 4; a.stunChance.baseValue = 0.3f; a.stunDuration.baseValue = 1; });

            unlockAtStart.Add(towers.list[0]);
            unlockAtStart.Add(towers.list[1]);
            unlockAtStart.Add(heroes.list[0]);

            enemies = new List<LaneFollower> { NewEnemy("grunt", 20, 1.5f, 1, 3), NewEnemy("brute", 60, 1f, 2, 6) };
            HudScene.BuildPrefabs();
        }

        /// <summary>The StatType of that id, made once.</summary>
        public static StatType Kind(string id)
        {
            if (!statTypes.TryGetValue(id, out var type))
                statTypes[id] = type = New<StatType>("Stat_" + id, t =>
                {
                    t.id = id;
                    if (id.EndsWith("Chance")) { t.displayFactor = 100; t.suffix = "%"; }
                    else if (id.EndsWith("Duration")) t.suffix = "s";
                });
            return type;
        }

        // Each Stat of the unit's components (children too) gets the type named after its field; an aura's
        // radius is "auraRadius", apart from the hero's walking radius.
        static void TypeStats(GameObject unit)
        {
            foreach (var component in unit.GetComponentsInChildren<MonoBehaviour>(true))
                for (var t = component.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(component) is App.Stat stat && stat.type == null)
                            stat.type = Kind(component is HeroAura && field.Name == "radius" ? "auraRadius" : field.Name);
        }

        // Three steps of the same stat: +20 % each (levels in a level and workshop bonuses alike)
        static StatUpgrader[] Upgraders(int count, string stat, params int[] costs)
        {
            var upgraders = new StatUpgrader[count];
            for (int i = 0; i < count; i++)
                upgraders[i] = new StatUpgrader
                {
                    cost = i < costs.Length ? costs[i] : 0,
                    upgrades = new[]
                    {
                        new StatUpgrade { statType = Kind(stat), statModifier = new StatModifier(0.2f, StatModifierMode.Percent, StatModifierTarget.Base) },
                        new StatUpgrade { statType = Kind("range"), statModifier = new StatModifier(0.1f, StatModifierMode.Percent, StatModifierTarget.Base) },
                    },
                };
            return upgraders;
        }

        static Transform Part(GameObject parent, string name, float x = 0, float y = 0, float z = 0)
        {
            var child = new GameObject(name).transform;
            child.SetParent(parent.transform, false);
            child.localPosition = new Vector3(x, y, z);
            return child;
        }

        static TowerType NewTower<T>(string id, int price, string mainStat, Action<T> set) where T : CannonAbility
        {
            var root = Prefabs.New("Tower_" + id);
            var turret = Part(root, "Turret", 0, 1);
            var tower = root.AddComponent<Tower>();
            tower.state = root.AddComponent<TowerState>();
            tower.state.towerAnimator = root.AddComponent<Animator>();
            tower.state.kidAnimator = Part(root, "Kid", 0, 1.5f).gameObject.AddComponent<Animator>();
            tower.state.towerAnimator.Play("Idle");
            tower.state.kidAnimator.Play("Idle");
            tower.targetManager = root.AddComponent<TargetManager>();
            tower.targetFollower = turret.gameObject.AddComponent<TargetFollower>();
            var cannon = turret.gameObject.AddComponent<Cannon>();
            cannon.cannon = turret;
            cannon.output = Part(turret.gameObject, "Output", 0, 0, 0.5f);
            var attack = root.AddComponent<T>();
            attack.cannon = cannon;
            attack.projectilePrefab = bullet;
            tower.attack = attack;
            root.AddComponent<TowerAnimatorEventHandler>().onShoot.AddPersistentListener(attack.OnAnimationAttackEvent);
            tower.state.towerAnimator.AddAnimationEvent("Attack", 0.1f, "Shoot");
            root.AddComponent<BoxCollider>().size = new Vector3(1.5f, 2, 1.5f);
            set(attack);
            TypeStats(root);

            var type = New<TowerType>("Tower_" + id, t =>
            {
                t.id = id;
                t.prefab = root.transform;
                t.price = price;
                t.levelUpgraders = Upgraders(2, mainStat, price, price * 2);
                t.bonusUpgraders = Upgraders(3, mainStat);
                t.statsOrder = new[] { Kind(mainStat), Kind("damage"), Kind("range"), Kind("rate") }.Distinct().ToList();
            });
            tower.type = type;
            towers.list.Add(type);
            return type;
        }

        // The advanced light's beam, a line from the cannon to its target
        static void AddBeam(BeamCannonAbility ability)
        {
            var beam = ability.cannon.gameObject.AddComponent<LightAdvancedCannonBeam>();
            beam.lineRenderer = beam.gameObject.AddComponent<LineRenderer>();
            ability.beam = beam;
        }

        // The stapler's two barrels, fired in turn: each its output and the shoot clip of the tower's animator
        static void AddBarrels(StaplerCannonBaseAbility ability)
        {
            var tower = ability.GetComponent<Tower>();
            ability.state = tower.state;
            var idle = new AnimationClip { name = "idle" };
            var shoot = new AnimationClip { name = "shoot" };
            tower.state.towerAnimator.runtimeAnimatorController = new AnimatorOverrideController
            {
                name = "StaplerAnimator",
                clips = new[] { new AnimationClipPair { originalClip = idle, overrideClip = idle }, new AnimationClipPair { originalClip = shoot, overrideClip = shoot } },
            };
            ability.cannons = new CannonParameters[2];
            for (int i = 0; i < 2; i++)
            {
                var output = Part(ability.cannon.gameObject, "Barrel" + (i + 1), i == 0 ? -0.3f : 0.3f, 0, 0.5f);
                ability.cannons[i] = new CannonParameters { output = output, vfx = output.gameObject.AddComponent<ParticleSystem>(), animation = shoot };
            }
            ability.cannon.output = ability.cannons[0].output;
        }

        static HeroType NewHero<T>(string id, bool boost, Action<T> set) where T : CloseCombatAbility
        {
            var root = Prefabs.New("Hero_" + id);
            var state = root.AddComponent<HeroState>(); // first, so its Update reads the animator before the Hero's
            var hero = root.AddComponent<Hero>();
            var kid = Part(root, "Kid", 0, 0.5f).gameObject;
            hero.state = state;
            hero.state.kidAnimator = kid.AddComponent<Animator>();
            hero.state.accessoriesAnimator = Part(root, "Accessories", 0, 0.5f).gameObject.AddComponent<Animator>();
            foreach (var animator in new[] { hero.state.kidAnimator, hero.state.accessoriesAnimator })
            {
                animator.Play("Idle");
                animator.AddStateExit("Attack", 0.8f, "Idle", "attackSpeed"); // the one-shot attack clip, then back to Idle
            }
            hero.targetManager = root.AddComponent<TargetManager>();
            var range = Part(root, "Range").gameObject.AddComponent<SphereCollider>();
            range.enabled = false;
            hero.targetManager.rangeCollider = range;
            hero.targetFollower = root.AddComponent<TargetFollower>();
            var attack = root.AddComponent<T>();
            hero.attack = attack;
            kid.AddComponent<HeroAnimatorEventHandler>().onAttack.AddPersistentListener(attack.OnAnimationAttack);
            hero.state.kidAnimator.AddAnimationEvent("Attack", 0.2f, "Attack");
            if (attack is CommandoAttackAbility) hero.state.kidAnimator.AddAnimationEvent("Attack", 0.35f, "Attack"); // a double hit
            hero.teleport = root.AddComponent<TeleportAbility>();
            hero.teleport.vfxPrefab = teleportVfx;
            hero.movement = root.AddComponent<HeroMovement>();

            var aura = boost ? root.AddComponent<StatBoostAura>() : root.AddComponent<HeroAura>();
            aura.auraPrefab = auraVfx;
            if (aura is StatBoostAura boosts)
            {
                boosts.rateBoost.baseValue = 0.2f;
                boosts.damageBoost.baseValue = 0.2f;
                boosts.rangeBoost.baseValue = 0.1f;
                boosts.datas = Array.ConvertAll(new[] { "rate", "damage", "range", "dotDamage" },
                    stat => new StatBoostAura.StatBoostData { type = Kind(stat), modifier = new StatModifier(0, StatModifierMode.Percent, StatModifierTarget.Base) });
            }
            var body = root.AddComponent<SphereCollider>();
            body.radius = 0.6f;
            body.center = new Vector3(0, 0.5f, 0);
            Part(root, "Shadow");
            set(attack);
            TypeStats(root);

            var type = New<HeroType>("Hero_" + id, t =>
            {
                t.id = id;
                t.prefab = root.transform;
                t.bonusUpgraders = Upgraders(3, "damage");
                t.statsOrder = new List<StatType> { Kind("damage"), Kind("range"), Kind("rate"), Kind("walkSpeed"), Kind("auraRadius") };
            });
            hero.type = type;
            heroes.list.Add(type);
            return type;
        }

        static LaneFollower NewEnemy(string id, float health, float speed, int lifeCost, int drop)
        {
            var root = Prefabs.New("Enemy_" + id);
            var follower = root.AddComponent<LaneFollower>();
            follower.movementSpeed.baseValue = speed;
            root.AddComponent<Health>().health.baseValue = health;
            root.AddComponent<Target>().offset = new Vector3(0, 0.5f, 0);
            var enemy = root.AddComponent<Enemy>();
            enemy.type = New<EnemyType>("Enemy_" + id);
            enemy.lifeCost.baseValue = lifeCost;
            var dropper = root.AddComponent<ResourceDropper>();
            dropper.resourcePrefab = candy;
            dropper.amount.baseValue = drop;
            var body = root.AddComponent<SphereCollider>();
            body.radius = 0.5f;
            body.center = new Vector3(0, 0.5f, 0);
            return follower;
        }

        static ResourcePickup NewPickup()
        {
            var pickup = Prefabs.New<ResourcePickup>("Candy");
            pickup.pickUpSound = Clip("pickup", 0.3f);
            pickup.gameObject.AddComponent<SphereCollider>().radius = 0.6f;
            Part(pickup.gameObject, "Model").gameObject.AddComponent<ResourcePickupAnimator>();
            return pickup;
        }

        static T NewProjectile<T>(string name) where T : Projectile
        {
            var projectile = Prefabs.New<T>(name);
            projectile.speed = 20;
            return projectile;
        }

        // A visual effect: a particle system that plays once (or loops)
        static ParticleSystem NewVfx(string name, bool loop)
        {
            var vfx = Prefabs.New<ParticleSystem>(name);
            var main = vfx.main;
            main.loop = loop;
            main.duration = 0.5f;
            return vfx;
        }
    }
}
