/*
 * Tells the player they lack soft or hard currency and can send them to the shop. Awake hides the
 * title and description until SetCurrency picks localization terms for them and shows them.
 * GoToShop only sets a flag and closes. Once the hide finishes, OnHideComplete switches the hub to
 * the shop section and scrolls to the matching list.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

namespace UI
{
	public class GoToShopPopup : BasePopupScene
	{
		public const string SCENE = "GoToShopPopup";

		[Header("Layout")]
		public Localize title;
		public Localize description;
		bool goToShop;
		App.Store.Currency currency;


		[Header("Locale")]
		public string notEnoughHardTitle = "Shop/not_enough_hard";
		public string notEnoughHardDesc = "Shop/not_enough_hard_desc";
		public string notEnoughSoftTitle = "Shop/not_enough_soft";
		public string notEnoughSoftDesc = "Shop/not_enough_soft_desc";

		protected override void Awake()
		{
			base.Awake();

			if (title != null) title.gameObject.SetActive(false);
			if (description != null) description.gameObject.SetActive(false);
		}

		public void SetCurrency(App.Store.Currency currency)
		{
			this.currency = currency;
			UpdateLayout();
		}

		void UpdateLayout()
		{
			if (title != null) title.gameObject.SetActive(true);
			if (description != null) description.gameObject.SetActive(true);

			// Any currency other than soft or hard shows the labels with whatever terms they
			// already had.
			switch (currency)
			{
				case App.Store.Currency.soft:
					title.SetTerm(notEnoughSoftTitle);
					description.SetTerm(notEnoughSoftDesc);
					break;
				case App.Store.Currency.hard:
					title.SetTerm(notEnoughHardTitle);
					description.SetTerm(notEnoughHardDesc);
					break;
			}
		}

		public void GoToShop()
		{
			goToShop = true;
			Close();
		}

		protected override void OnHideComplete()
		{
			base.OnHideComplete();

			if (goToShop && Hub.main != null)
			{
				Shop shop = Hub.main.GetSectionByIndex(Shop.SECTION_INDEX) as Shop;
				Hub.main.SetCurrentSection(shop);

				// Any currency other than soft, including hard, scrolls to the hard list.
				switch (currency)
				{
					case App.Store.Currency.soft:
						shop.ScrollTo(shop.soft);
						break;
					case App.Store.Currency.hard:
					default:
						shop.ScrollTo(shop.hard);
						break;
				}
			}
		}
	}
}
