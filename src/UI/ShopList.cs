/*
 * Builds one shop list of packs, hard currency or soft currency from dataSource in Awake, and
 * handles taps on its items. Money items go straight to purchase. Video items play a Tapjoy
 * placement when the ads limiter allows it, then credit the reward. Other inputs open ShopPopup,
 * which hands the item back to OnConfirmBuy. The static isBuying flag, shared by every ShopList,
 * blocks new actions while a delivery runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LorvaTor;
using LorvaTor.Injection;

namespace UI {

	/// <summary>
	/// Make these objects :
	///  + Shop/Content/Packs/Items
	///  + Shop/Content/HardCurency/Stacks
	///  + Shop/Content/SoftCurency/Stacks
	/// </summary>
	public class ShopList : BaseList {

		public enum ListType { packs, hard, soft }

		[Header("Callouts")]
		public RectTransform calloutContainer;
		public PackCallout packCalloutPrefab;
		public ConnectionCallout connectionCalloutPrefab;

		[Header("Shop")]
		public ListType type;
		public StoreProducts dataSource;
		public I2.Loc.Localize title;

		[Header("VFX")]
		public VfxRenderer vfxRenderer;
		public Vfx buyVfx;

		[Inject] App.Store store;
		[Inject] App.PackManager packs;
		[Inject] App.Wallet wallet;
		[Inject] Hub hub;
		[Inject] App.TapjoyPlacements tapjoyPlacements;
		[Inject] App.TapjoyIntegration tapjoy;

		protected List<BaseListItem.Data> dataItems = new List<BaseListItem.Data>();

		public static bool isBuying = false;

		protected override void Awake ()
		{
			base.Awake ();

			// Any type other than hard or soft falls through to the packs source.
			switch (type) {
				case ListType.hard :
					LoadProducts (dataSource.hardWithVideo);
					title.SetTerm ("shop_buy_hard"); //hard currency
					break;
				case ListType.soft :
					LoadProducts (dataSource.soft);
					title.SetTerm ("shop_buy_soft"); //soft currency
					break;
				default :
					LoadProducts (dataSource.packs);
					title.SetTerm ("shop_buy_packs"); //packs name
					break;
			}
		}

		protected void LoadProducts (List<App.StoreItem> list)
		{
			int i = 0;
			foreach (App.StoreItem item in list) {
				// Each list entry carries item.Clone() as its data, and ShopListItem.Init reads
				// the store item from there.
				dataItems.Add (new BaseListItem.Data (item.name, item.GetLocale (), item.icon, item.Clone ()));
				i++;
			}

			// After this the prefab is destroyed and itemPrefab is null, so items are added only
			// from this one call in Awake.
			AddItems (dataItems);
			Destroy (itemPrefab.gameObject);
			itemPrefab = null;
		}

		protected override void OnItemAction (BaseListItem listItem)
		{
			//disable buying
			if (isBuying)
				return;

			// Items in this list are expected to be ShopListItem; only the BUY status is handled,
			// and locked items are ignored.
			ShopListItem shopListItem = listItem as ShopListItem;
			BaseListItem.Status status = shopListItem.status;

			//on button BUY
			if (status == BaseListItem.Status.BUY) {

				//need money : direct buy
				if (shopListItem.item.input == App.Store.Currency.money) {
					OnConfirmBuy (shopListItem);
				}

				//need video booster
				else if (shopListItem.item.input == App.Store.Currency.video) {

					//load ads if possible
					if (tapjoy.adsLimiter.CanPlayAds ()) {
						// The delegate credits item.output by item.GetValue(), records an ads
						// timestamp, and animates the hub counter. This path never sets isBuying.
						tapjoyPlacements.Show (App.TapjoyPlacementType.ShopFreeVideo, delegate() {

							App.StoreItem item = listItem.data.data as App.StoreItem;
							vfxRenderer.ShowIn (shopListItem.targetImage.transform, buyVfx);

							//update player resource
							if (hub != null)
								hub.resources.Lock (item.output, true);
							float old = wallet.Add (item.output, item.GetValue (), new App.Wallet.UpdateReason ("ads_reward"));
							tapjoy.adsLimiter.AddTimestamp ();

							if (hub != null)
								hub.resources.Animate (item.output, item.GetValue (), (int)old, shopListItem.targetImage.transform);
						});

					}

					//can not load ads : too many views already
					else {
						Debug.Log (
							"ShopList.OnItemAction() :: Cannot play video, already too many views. Time Left before can waitching again : " +
							tapjoy.adsLimiter.GetShortestDelaiString ());

						NoFreeAdsPopup.ShowNoFreeAdsPopup (scenes);
					}
				}

				else if (shopListItem.item.input == App.Store.Currency.offers) {
				}

				//need hard money 
				else {
					// ShopPopup invokes OnConfirmBuy only after the player presses buy and the
					// hard balance covers the price.
					scenes.Push ("ShopPopup", delegate(SceneResult result) {

						//convert listItem data to UI
						ShopPopup popup = result.controller as ShopPopup;
						popup.SetItem (shopListItem, OnConfirmBuy);
					});
				}
			} //else Item Locked
		}

		private void OnConfirmBuy (BaseListItem baseListItem)
		{
			// Without a connection no purchase is attempted. The callout is parented to the hub
			// when it is loaded, otherwise to this list.
			if (!ConnectionCallout.IsConnected ()) {
				ConnectionCallout.SpawnNoConnection (connectionCalloutPrefab, hub != null ? hub.transform : transform);
				return;
			}

			// Checked again because the popup path reaches here later than the first check.
			if (isBuying)
				return;

			ShopListItem shopListItem = baseListItem as ShopListItem;

			//call buy feature
			App.Wallet.UpdateReason reason = new App.Wallet.UpdateReason ("product_purchase", shopListItem.item.id);

			store.Buy (shopListItem.item, reason, delegate(App.StoreTransaction transaction) {

				App.StoreItem item = transaction.item;
				// The buy button is re-enabled whether or not the transaction succeeded.
				shopListItem.Unlock ();

				if (transaction.success) {
					// isBuying is set only on success and cleared by each output branch below. For
					// packs it is cleared when PackPopup hides, or at once if the pack is missing
					// or GiveAndOpen returns null.
					isBuying = true;
					Animations.feedback.Bloop (shopListItem.targetImage.transform, 0.25f, item.iconScale + 0.1f, item.iconScale);

					if (hub == null)
						Debug.LogWarning ("Resource FX only when hub is loaded");

					switch (item.output) {
						case App.Store.Resource.pack :
							App.Pack pack = item.packRef;
							if (pack == null) {
								Debug.LogError ("Pack not found: " + item.index);
								isBuying = false;
								break;
							}

							// Hub counters stay locked while the pack opens and are released in
							// the popup's onHide handler or in the null branch.
							if (hub != null)
								hub.resources.LockAll (true);

							App.PackItem packItem = packs.GiveAndOpen (pack, item.GetValue (), transaction);

							//show popup animation and open pack
							if (packItem != null) {
								scenes.Push ("PackPopup", delegate(SceneResult result) {

									//convert listItem data to UI
									PackPopup popup = result.controller as PackPopup;
									popup.SetPack (packItem, shopListItem.image, true, PopupBackground.BGColor.purple);
									popup.visibility.onHide += () => {
										if (hub != null)
											hub.resources.LockAll (false);

										isBuying = false;
									};
								});
							} else {
								if (hub != null)
									hub.resources.LockAll (false);

								isBuying = false;
							}
							break;

						case App.Store.Resource.hard :
						case App.Store.Resource.soft :
							vfxRenderer.ShowIn (shopListItem.targetImage.transform, buyVfx);

							if (hub != null)
								hub.resources.Lock (item.output, true);

							// The value returned by wallet.Add is passed to Animate, cast to int,
							// alongside the added amount.
							float old = wallet.Add (item.output, item.GetValue (), new App.Wallet.UpdateReason ("product_content", item.id));


							if (hub != null)
								hub.resources.Animate (item.output, item.GetValue (), (int)old, shopListItem.targetImage.transform);

							isBuying = false;
							break;

						default :
							Debug.Log ("Unsupported output: " + item.output);
							isBuying = false;
							break;
					}
				} else {
					// On failure isBuying is left unchanged and only error feedback plays on the
					// price counter.
					Animations.feedback.Error (shopListItem.counter.transform, 3.5f, 0.4f);
				}
			});
		}
	}
}
