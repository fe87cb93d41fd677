/*
 * Holds the soft and hard currency balances, saved through SaveManager under the "wallet" key.
 * State is null until Load runs, either when SaveManager raises onSaveLoaded or at the start of
 * each Debit. A missing save is replaced with defaultState's amounts and written back. Add changes
 * a balance and raises change events; Debit checks the balance and then deducts through Add.
 */
using UnityEngine;
using UnityEngine.Events;
using LorvaTor;
using LorvaTor.Injection;

namespace App
{
	[System.Serializable]
	public class WalletState
	{
		/// <summary>
		/// Starting balances for a fresh save; defaultState on the Wallet starts with these unless
		/// they are changed in the inspector.
		/// </summary>
		public float soft = 300;
		public float hard = 150;
	}

	public class Wallet : MonoBehaviour
	{
		public class UpdateReason
		{
			public string type;
			public string data;

			public UpdateReason(string type, string data = null)
			{
				this.type = type;
				this.data = data;
			}
		}

		[System.Serializable]
		public class CurrencyEvent : UnityEvent<Store.Currency, float>
		{}

		[System.Serializable]
		public class CurrencyChangeEvent : UnityEvent<Store.Currency, float, float, float>
		{}

		public const string STORAGE_KEY = "wallet";

		[ReadOnly]
		public bool isLoaded = false;

		[ReadOnly]
		protected WalletState state = null;

		[Header("Events")]
		public UnityEvent onChange = new UnityEvent();
		public CurrencyChangeEvent onCurrencyChange = new CurrencyChangeEvent();
		public CurrencyEvent onDeclined = new CurrencyEvent();

		public WalletState defaultState = new WalletState();

		/// <summary>
		/// Both read state directly, so they throw a NullReferenceException before the first Load.
		/// </summary>
		public float soft { get { return state.soft; } }
		public float hard { get { return state.hard; } }

		[Inject(false)]
		private SaveManager saveManager;

		[Inject(false)]
		private GameAnalytics analytics;
		
		private void Awake()
		{
			state = null;
		}

		private void Start()
		{
			Injector.Inject(this);

			saveManager.onSaveLoaded.AddListener(Load);
		}

		public bool HasEnough(float amount, Store.Currency currency)
		{
			// Runs Debit with process set to false: the balance is checked, but nothing is
			// deducted and onDeclined is not raised.
			return Debit(amount, currency, null, false);
		}

		public void Validate()
		{
			if (state == null)
			{
				throw new System.Exception("Wallet has no state, check injection system.");
			}
		}

		public float Get(Store.Currency currency)
		{
			switch (currency)
			{
				case Store.Currency.hard:
					return hard;

				case Store.Currency.soft:
					return soft;
			}

			// Only hard and soft are stored here; every other currency returns -1.
			return -1;
		}

		public float Get(Store.Resource resource)
		{
			var currency = Store.GetCurrency(resource);

			return Get(currency);
		}
		
		public float Add(Store.Resource resource, float amount, UpdateReason reason, bool save = true)
		{
			var currency = Store.GetCurrency(resource);

			return Add(currency, amount, reason, save);
		}

		public float Add(Store.Currency currency, float amount, UpdateReason reason, bool save = true)
		{
			switch (currency)
			{
				case Store.Currency.hard:
					state.hard += amount;
					break;
				
				case Store.Currency.soft:
					state.soft += amount;
					break;

				default:

					Debug.LogError("Unsupported currency: " + currency);
					return -1;
			}

			if (save)
			{
				Save();
			}
			
			var total = Get(currency);

			// The arguments are the currency, the new total, the signed change and the previous
			// total. For example, soft 300 with amount -50 gives 250, -50, 300.
			onCurrencyChange.Invoke(currency, total, amount, total - amount);
			onChange.Invoke();

			// Analytics only records changes whose reason has a non-empty type.
			if (reason != null && ! reason.type.IsNullOrEmpty())
			{
				analytics.WalletUpdate(currency, amount, reason);
			}
			else
			{
				Debug.LogWarning("Wallet add or remove need a reason");
			}

			
			return total;
		}

		public bool Debit(float amount, Store.Currency currency, UpdateReason reason, bool process = true)
		{
			// Reloads state from SaveManager on every call, which also raises onChange.
			Load();

			switch (currency)
			{
				case Store.Currency.hard:
					
					// The comparison is strict, so spending the whole balance is allowed: 150 hard
					// can pay 150, leaving 0.
					if (hard < amount)
					{
						if (process)
						{
							onDeclined.Invoke(currency, amount);
						}
						return false;
					}
					
					break;

				case Store.Currency.soft:
					
					if (soft < amount)
					{
						if (process)
						{
							onDeclined.Invoke(currency, amount);
						}
						return false;
					}
					
					break;
				
				default:

					Debug.LogError("Unsupported currency: " + currency);
					return false;
			}

			if (process)
			{
				Add(currency, -amount, reason);
			}

			return true;
		}

		private void Load()
		{
			state = saveManager.Get<WalletState>(STORAGE_KEY);

			if (state == null)
			{
				state = new WalletState();

				state.hard = defaultState.hard;
				state.soft = defaultState.soft;

				Save();
			}

			isLoaded = true;
			onChange.Invoke();
		}

		public void Save()
		{
			saveManager.Set(STORAGE_KEY, state);
		}

		public void Clear()
		{
			Debug.LogWarning("Clearing wallet");
			// The null state is saved before Load runs, so Load falls back to defaultState's
			// amounts whenever SaveManager returns null for that entry.
			state = null;
			Save();
			Load();
		}
	}
}
