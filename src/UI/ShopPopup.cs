/*
 * Confirmation popup for a shop or pack list item. SetItem reads the item's title, price and
 * output, builds a currency layout or a pack layout with one PackStatItem row per resource range,
 * sets the price tag and shows itself. The price is checked against the wallet's hard balance. The
 * buy button only flags the click and closes. After the hide finishes, OnHideComplete calls the
 * confirm callback when affordable, or pushes GoToShopPopup for hard currency when not.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LorvaTor;
using LorvaTor.Injection;

using App;

namespace UI {

	/// <summary>
	/// Make this object : Shop/Popup/Header
	/// </summary>
	public class ShopPopup : BasePopupScene {

		public const string SCENE = "ShopPopup";

		[Header ("General Layout")]
		public RectTransform storeItemLayout;
		public I2.Loc.Localize title;
		public Button buyButton;
		public ResourceCounter resourceCounter;
		public Color unaffordableColor;
		public I2.Loc.Localize messageText;

		[Header ("Currency Layout")]
		public CanvasGroup				currencyLayout;
		public Image					currencyIcon;
		public I2.Loc.Localize			currencyDescription;
		public Color amountColor;

		[Header ("Pack Shop Layout")]
		public CanvasGroup				packLayout;
		public RectTransform			packStatContainer;
		public PackStatItem				packStatePrefab;
		public Image 					packIcon;

		[Header ("Pack Accelerate Layout")]
		public CanvasGroup				packAccLayout;
		public Image					packAccIcon;

		[Inject] Wallet wallet;
		[Inject] PackManager packs;

		protected BaseListItem baseListItem;
		protected float price;
		protected UnityAction<BaseListItem> confirmCallback;
		private bool affordable = true;
		private bool buyClicked;

		protected override void Awake ()
		{
			base.Awake ();
			visibility.showOnStart = false;

			// Every optional layout starts hidden, and SetItem activates only the one it fills.
			// Because the stat prefab is deactivated here, each spawned copy stays inactive until
			// PackStatItem.Init turns it on.
			if (packLayout != null)
				packLayout.gameObject.SetActive (false);
			if (currencyLayout != null)
				currencyLayout.gameObject.SetActive (false);
			if (packStatePrefab != null)
				packStatePrefab.gameObject.SetActive (false);
			if (packAccLayout != null)
				packAccLayout.gameObject.SetActive (false);
			if (messageText != null)
				messageText.gameObject.SetActive(false);
		}

		protected override void Start ()
		{
			base.Start();

			//merge callback function (this function then confirmCallback)
			if (buyButton != null) {
				buyButton.onClick.AddListener(OnBuyButton);
			}
		}

		public void SetItem (BaseListItem baseListItem, UnityAction<BaseListItem> confirmCallback = null)
		{
			//clean previous state
			CleanUpPackStatItem ();

			//spawn items list (heroes, towers, ...)
			this.baseListItem = baseListItem;
			string localeTitle = string.Empty;

			//save price and callback
			if(confirmCallback != null)
				this.confirmCallback = confirmCallback;

			//from shop
			if (baseListItem is ShopListItem) {

				StoreItem item = (baseListItem as ShopListItem).item;

				localeTitle = item.GetLocale ();
				price = item.GetPrice ();

				// Only soft and pack outputs get a layout; a hard output shows just title and
				// price.
				switch (item.output) {
					case Store.Resource.soft :
						SetupCurrencyLayout (item);
						break;
					case Store.Resource.pack :
						App.Pack pack = item.packRef;
						// From the shop, the filler index is the player's best tier; from a pack
						// list item, it is that item's own tier.
						SetupPackLayout (pack, (int)packs.state.bestTier);
						break;
				}

			}

			//from pack
			else if (baseListItem is PackListItem) {
				PackItem item = (baseListItem as PackListItem).packItem;

				localeTitle = Localization.GetPack (item.packRef);
				price = item.packRef.storeItem.GetPrice ();

				SetupPackLayout (item.packRef, (int)item.tier);
			}

			//wrong case
			else {
				// Any other list item type removes the popup scene.
				scenes.Remove (SCENE);
			}

			//setup price tag and update color in consequence
			SetPrice (price);

			//setup pack pouch title
			if (title != null) {
				if (!string.IsNullOrEmpty (localeTitle)) {
					title.SetTerm (localeTitle);
				}
			}

			//show object when ready
			visibility.Show ();
		}

		public void SetPrice (float price)
		{
			//update value and color tag
			if (resourceCounter != null) {
				resourceCounter.SetValue (price);

				//update color when unaffordable, update action too
				if (wallet != null && wallet.hard < price) {
					affordable = false;
					resourceCounter.counter.color = unaffordableColor;
				} else {
					affordable = true;
					resourceCounter.counter.color = Color.white;
				}
			}
		}

		/// <summary>
		/// Setups the message bar.
		/// </summary>
		/// <param name="term">Term from language file</param>
		/// <param name="color">Color.</param>
		public void SetMessage(string term, Color color)
		{
			// messageText starts hidden from Awake and is shown here. It needs a Text component on
			// the same object.
			messageText.SetTerm(term);
			messageText.GetComponent<Text>().color = color;
			messageText.gameObject.SetActive(true);
		}

		private void SetupCurrencyLayout (App.StoreItem item)
		{
			//update description term ("You've got {0}")
			if (currencyDescription != null) {
				currencyDescription.SetTerm ("shop_soft_description");
				Text text = currencyDescription.GetComponent<Text> ();
				// Two Format passes: "{0}" becomes "<color=#{1}>{0}</color>", then the value and
				// hex color fill it. "You've got {0}" with value 500 ends as "You've got
				// <color=#RRGGBB>500</color>".
				if (text.text.Contains ("{0}")) {
					text.text = string.Format(text.text, "<color=#{1}>{0}</color>");
					text.text = string.Format (text.text, item.GetValue (), ColorUtility.ToHtmlStringRGB (amountColor));
				}
			}

			//update icon
			if (currencyIcon != null) {
				currencyIcon.sprite = item.icon;
				currencyIcon.transform.localScale = (Vector3.one * item.iconScale);
			}

			if (currencyLayout != null)
				currencyLayout.gameObject.SetActive (true);
		}

		private void SetupPackLayout (Pack pack, int fillerIndex)
		{
			//setup resource stats
			PackFiller stats = pack.fillers [fillerIndex];

			//update icon
			if (packIcon != null)
				packIcon.sprite = pack.icon;

			//show cards range
			if (stats.maxItems > 0) {
				// Minimums floor and maximums ceil. With minItems 10, maxItems 15 and
				// towerPercentage 0.3, heroes show 7-11 and towers 3-5.
				int hmin = Mathf.FloorToInt (stats.minItems * (1 - stats.towerPercentage));
				int tmin = Mathf.FloorToInt (stats.minItems * stats.towerPercentage);
				int hmax = Mathf.CeilToInt (stats.maxItems * (1 - stats.towerPercentage));
				int tmax = Mathf.CeilToInt (stats.maxItems * stats.towerPercentage);

				SpawnPackStatItem ().Init (PackStatItem.Type.Heroes, hmin, hmax);
				SpawnPackStatItem ().Init (PackStatItem.Type.Towers, tmin, tmax);
			}

			//show hard range
			if (stats.maxHard > 0) {
				SpawnPackStatItem ().Init (PackStatItem.Type.Hard, stats.minHard, stats.maxHard);
			}

			//show soft range
			if (stats.maxSoft > 0) {
				SpawnPackStatItem ().Init (PackStatItem.Type.Soft, stats.minSoft, stats.maxSoft);
			}
		
			if (packLayout != null)
				packLayout.gameObject.SetActive (true);
		}

		private PackStatItem SpawnPackStatItem ()
		{
			PackStatItem item = Instantiate (packStatePrefab.gameObject).GetComponent<PackStatItem> ();

			if (packStatContainer != null)
				item.transform.SetParent (packStatContainer, false);

			return item;
		}

		private void CleanUpPackStatItem ()
		{
			if (packStatContainer == null)
				return;

			// Destroy takes effect at the end of the frame, so childCount stays constant and every
			// child is visited.
			for (int i = 0; i < packStatContainer.childCount; i++) {
				Destroy (packStatContainer.GetChild (i).gameObject);
			}
		}

		public void OnBuyButton ()
		{
			buyClicked = true;
			Close ();
		}

		protected override void OnHideComplete ()
		{
			//call back buying fonction if needed (call this before handling scene)
			if(buyClicked) {

				//good amount of hard money
				if (affordable) {
					if(confirmCallback != null)
	     				confirmCallback( baseListItem );
				}

				//not enough hard money
				else {
					scenes.Push ("GoToShopPopup", delegate(SceneResult result) {

						//convert listItem data to UI
						GoToShopPopup popup = result.controller as GoToShopPopup;
						popup.SetCurrency (Store.Currency.hard);
					});
				}
			}

			base.OnHideComplete ();
		}
	}
}
