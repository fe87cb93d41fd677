using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LorvaTor;
using LorvaTor.Injection;

using App;


namespace UI
{
	[ExecuteInEditMode]
	public class ShopListItem : BaseListItem {

		[Header ("Shop data")]
		public App.StoreItem item;

		[Header ("Value")]
		public Color valueColor;

		[Header ("Price")]
		public Color unaffordableColor;

		[Header ("Item layout")]
		public Image packImage;
		public Image currencyImage;
		public Image videoImage;
		public Text valueText;

		public ResourceGroupIcons iconGroups;

		[ReadOnly]
		public Image targetImage;

		[Inject (expectedFromParent: false)] public Localization localization;
		[Inject (expectedFromParent: false)] public Wallet wallet;
		protected string valueTextFormat = "x <color=#{1}>{0}</color>";

		protected override void Awake ()
		{
			defaultStatus = BaseListItem.Status.BUY;
			base.Awake ();
		}

		protected override void Start ()
		{
			base.Start ();
			Injector.Inject (this);
			UpdatePriceTag ();
			UpdatePriceColor ();
			wallet.onChange.AddListener (UpdatePriceColor);
		}

		protected void OnDestroy ()
		{
			if (wallet != null)
				wallet.onChange.RemoveListener (UpdatePriceColor);
		}

		protected override void OnButtonClick ()
		{
			onAction.Invoke (this);
		}

		public override void Init ()
		{
			base.Init ();
			item = data.data as App.StoreItem;

			targetImage = currencyImage;
			if (item.output == App.Store.Resource.pack)
				targetImage = packImage;
			targetImage.transform.localScale = new Vector3 (item.iconScale, item.iconScale, 1);
			targetImage.gameObject.SetActive (true);

			//is a video ads?
			if (item.input == App.Store.Currency.money) {
				counter.type = App.Store.Resource.money;
				counter.round = false;
			} else if (item.input == App.Store.Currency.video) {
				//show video ads icon and disable counter
				counter.enabled = false;
				counter.icon.gameObject.SetActive (false);
				videoImage.gameObject.SetActive (true);
			}
		}

		public void Lock ()
		{
			footers.buy.GetComponent<Button> ().interactable = false;
		}

		public void Unlock ()
		{
			footers.buy.GetComponent<Button> ().interactable = true;
		}

		public override void UpdateStatus ()
		{
			status = defaultStatus;
			if (item == null)
				return;

			//game unlocked
			if (item.GetPrice () > 0) {

				//do not update counter when input is video or offers
				if (item.input != App.Store.Currency.video && item.input != App.Store.Currency.offers)
					counter.SetValue (item.GetPrice ());

				UpdateValueTag ();
				UpdatePriceTag ();

				//show counter
				if (!counter.gameObject.activeSelf)
					counter.gameObject.SetActive (true);
			}

			//game locked : fade out pricing tag
			else if (counter.gameObject.activeSelf) {
				Animations.pop.PopFadeOut (counter.transform).OnComplete (OnResourceHidden);
			}

			//reposition : no need to return
			SetFooter (status);
		}

		protected void UpdateValueTag ()
		{
			if (valueText == null)
				return;

			//pack : usless tag because it's cashed instantly
			if (item.output == App.Store.Resource.pack)
				valueText.gameObject.SetActive (false);

			//currency : setup custom description
			else
				valueText.text = string.Format (valueTextFormat, item.GetValue (), ColorUtility.ToHtmlStringRGB (valueColor));

		}

		protected void OnResourceHidden ()
		{
			//disable complete resource tag (icon, counter)
			counter.gameObject.SetActive (false);
		}

		protected void UpdatePriceColor ()
		{
			//for video, price tag is not used
			if (item == null ||
				item.input == App.Store.Currency.money ||
				item.input == App.Store.Currency.video ||
				wallet == null)
				return;

			Color c = Color.white;

			//for gems, test gem amount of player
			if (item.input == App.Store.Currency.hard) {
				if (item.GetPrice () > wallet.hard)
					c = unaffordableColor;
			}

			//for coins, test coin amount of player
			else if (item.input == App.Store.Currency.soft) {
				if (item.GetPrice () > wallet.soft)
					c = unaffordableColor;
			}

			counter.counter.color = c;
		}

		protected void UpdatePriceTag ()
		{
			if (localization == null || item == null)
				return;

			//from money : setup item code directly because it's localized
			if (item.input == App.Store.Currency.money) {
				counter.icon.gameObject.SetActive (false);
				counter.SetText (localization.LocalizePrice (item.GetPrice ()) + " " + " "); //hack the magix letter eat up by Layout
			}

			//ask for video : no need to upadte, counter and icon are disabled !
			else if (item.input == App.Store.Currency.video) {
				counter.counter.text = "Video";
			} else if (item.input == App.Store.Currency.offers) {
				counter.counter.text = "Offers";
			}
		}

		public override void UpdateContent ()
		{
			//only update image is they are inputLayout
			if (targetImage != null && data.image != null) {
				if (iconGroups != null)
					iconGroups.UpdateImage (data.image);

				if (targetImage != null)
					targetImage.sprite = data.image;
			}

			//update title only if non-custom locale is provided
			if (!string.IsNullOrEmpty (data.locale))
				locale = data.locale;

			if (!string.IsNullOrEmpty (locale) && title.Term != locale)
				title.SetTerm (locale);
		}
	}
}
