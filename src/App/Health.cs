/*
 * Keeps an object's hit points in a Stat and raises events on change. Modify applies damage,
 * reduced by armor, or healing, and clamps the value at zero. On reaching zero it marks the object
 * dead, raises onDeath and destroys its GameObject.
 */
using System;
using LorvaTor;
using UnityEngine;

namespace App
{
	[Serializable]
	public class HealthEvent : UnityEngine.Events.UnityEvent<Health, Transform>
	{
		public HealthEvent() : base() { }
	}

	public class Health : MonoBehaviour
	{
		[ReadOnly] public float maximum;
		[ReadOnly] public bool dead;
		public bool damagable = true;
		public Stat health = new Stat(20);
		public Stat armor = new Stat(0);

		[Header("Events")]
		public HealthEvent onDeath = new HealthEvent();
		public HealthEvent onChange = new HealthEvent();

		void Start()
		{
			// maximum is taken from the stat's value at Start.
			ResetTo(health.value);
		}

		public bool Modify(float amount, Transform from, bool ignoreArmor = false)
		{
			// Dead targets, zero amounts and undamagable targets are left unchanged, and false is
			// returned.
			if (dead || amount == 0 || !damagable) { return false; }
			if (amount < 0 && !ignoreArmor)
			{
				// Armor reduces damage point for point but never turns it into healing: 5 damage
				// against 3 armor deals 2, and against 8 armor deals 0 and returns false.
				amount = Mathf.Min(0, amount + armor.value);
				if (amount == 0) { return false; }
			}
			// Nothing clamps against maximum, so healing can raise health above it.
			health.value = Mathf.Max(0, health.value + amount);
			onChange.Invoke(this, from);
			if (health.value == 0) { Die(from); }
			return true;
		}

		public bool Damage(float amount, Transform from, bool ignoreArmor = false)
		{
			return Modify(-amount, from, ignoreArmor);
		}

		public bool Heal(float amount, Transform from)
		{
			return Modify(amount, from, true);
		}

		public void Die(Transform from = null)
		{
			dead = true;
			onDeath.Invoke(this, from);
			Destroy();
		}

		public virtual void Reset()
		{
			ResetTo(maximum);
		}

		public virtual void ResetTo(float value)
		{
			maximum = value;
			health.value = value;
			damagable = true;
		}

		public virtual void SetMax(float value)
		{
			maximum = value;
		}

		void Destroy()
		{
			GameObject.Destroy(gameObject);
		}

		public float Value
		{
			get { return health.value; }
		}

		public float Progress
		{
			get { return health.value / maximum; }
		}

		public static bool Modify(Component target, float amount, Transform from, bool ignoreArmor = false)
		{
			if (target == null) { return false; }
			var health = target.GetComponent<Health>();
			if (health == null) { return false; }
			return health.Modify(amount, from, ignoreArmor);
		}
	}
}
