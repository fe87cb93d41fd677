/*
 * A hub section that holds three purchasable lists and animates its vertical scroll view to one of
 * them. Each list's notification event is forwarded to the section's NotificationAdd handler. A
 * free-video placement is preloaded once the section finishes showing. ScrollTo is called from
 * outside, for example by the go-to-shop popup after it closes.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using LorvaTor;
using LorvaTor.UI;

using App;
using UI;
using LorvaTor.Injection;
using UnityEngine.Events;


public class Shop : HubSection
{
	public const int SECTION_INDEX = 0;

	[HideInInspector]
	[Inject(false)]
	public Store store;


	[Header("Shop")]
	public ShopList packs;
	public ShopList hard;
	public ShopList soft;

	[Inject(false)]
	private TapjoyPlacements tapjoyPlacements;


	protected override void Awake()
	{
		base.Awake();

		// Each list is optional, and a missing one is skipped rather than subscribed.
		if (packs != null) packs.onNotificationAdd.AddListener(NotificationAdd);
		if (hard != null) hard.onNotificationAdd.AddListener(NotificationAdd);
		if (soft != null) soft.onNotificationAdd.AddListener(NotificationAdd);

		onShowComplete.AddListener(OnShowComplete);
	}

	void OnShowComplete()
	{
		tapjoyPlacements.Preload(TapjoyPlacementType.ShopFreeVideo);
	}

	protected override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Maps the list to a normalized scroll position: hard goes to 1 (the top of a Unity
	/// ScrollRect), packs to 0.5, and anything else, including soft, to 0 (the bottom). The tween
	/// lasts 0.6 seconds with an in-out ease.
	/// </summary>
	public void ScrollTo(ShopList list)
	{
		float scroll = 0f;

		if (list == hard) scroll = 1f;
		else if (list == packs) scroll = 0.5f;
		
		
		DOTween.To(() => verticalScroll.verticalNormalizedPosition, x => verticalScroll.verticalNormalizedPosition = x, scroll, 0.6f).SetEase(Ease.InOutQuad);
	}
}
