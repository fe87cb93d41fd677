/*
 * Wraps one TJPlacement and turns the SDK's static placement events into callbacks for each
 * request. Every instance receives every placement's events, so each handler ignores events for
 * other placements. Preload and Show queue the caller's callbacks on private UnityEvents. A
 * request failure, a dismiss or a completed video fires its callbacks and then clears all queued
 * ones, so each callback serves one request. isPreloading lets only one content request run at a
 * time.
 */
namespace App  {
using UnityEngine;
using TapjoyUnity;
using UnityEngine.Events;

using LorvaTor;
using LorvaTor.Injection;

	public class TapjoyPlacementHandler  {

		/// <summary>
		/// Assigned by Injector.Inject in the constructor; it reports completed videos.
		/// </summary>
		[Inject(false)] public GameAnalytics analytic = null;
		
		public TJPlacement placement = null;

		/// <summary>
		/// Set when RequestContent is sent and cleared on either request result. Preload calls in
		/// between only add callbacks.
		/// </summary>
		private bool isPreloading = false;
		private UnityEvent onRequestSuccess = new UnityEvent();
		private UnityEvent onRequestFailure = new UnityEvent();
		private UnityEvent onContentReady = new UnityEvent();
		private UnityEvent onContentShow = new UnityEvent();
		private UnityEvent onContentDismiss = new UnityEvent();
		private UnityEvent onVideoCompleted = new UnityEvent();


		/// <summary>
		/// Each new instance adds its own set of static event subscriptions.
		/// </summary>
		public TapjoyPlacementHandler(TJPlacement placement) {

			Injector.Inject(this);

			this.placement = placement;

			TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
			TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
			
			TJPlacement.OnContentReady += HandlePlacementContentReady;
			TJPlacement.OnContentShow += HandlePlacementContentShow;
			TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
		}


		private void OnDestroy() {
			
			TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
			TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
			
			TJPlacement.OnContentReady -= HandlePlacementContentReady;
			TJPlacement.OnContentShow -= HandlePlacementContentShow;
			TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;
		}


		public bool IsContentAvailable() {
			return placement.IsContentAvailable();
		}


		public bool IsReady() {
			return placement.IsContentReady();
		}


		/// <summary>
		/// Callbacks are added even while a request is running, so they fire with that request's
		/// result.
		/// </summary>
		public void Preload(UnityAction requestSuccessCallback = null, UnityAction requestFailureCallback = null) {

			if ( requestSuccessCallback != null ) onRequestSuccess.AddListener(requestSuccessCallback);
			if ( requestFailureCallback != null ) onRequestFailure.AddListener(requestFailureCallback);

			TapjoyIntegration.Log("RequestPlacement");
			if ( !isPreloading ) {
				isPreloading = true;
				placement.RequestContent();
			}
		}


		public void Show( UnityAction contentReadyCallback = null, UnityAction videoCompletedCallback = null, UnityAction contentDismissCallback = null ) {

			if ( contentReadyCallback != null ) onContentReady.AddListener(contentReadyCallback);
			if ( videoCompletedCallback != null ) onVideoCompleted.AddListener(videoCompletedCallback);
			if ( contentDismissCallback != null ) onContentDismiss.AddListener(contentDismissCallback);
				
			// The global video-complete event is joined only for one show. Dismiss, completion or
			// ClearCallbacks leave it again.
			Tapjoy.OnVideoComplete += HandlePlacementVideoCompleted;

			TapjoyIntegration.Log("ShowContent");
			placement.ShowContent();
		}


		/// <summary>
		/// Drops all queued callbacks and leaves the video-complete event, so the next request
		/// starts with none.
		/// </summary>
		public void ClearCallbacks() {

			TapjoyIntegration.Log("Clear all Callbacks");

			onRequestSuccess.RemoveAllListeners();
			onRequestFailure.RemoveAllListeners();
			onContentReady.RemoveAllListeners();
			onContentShow.RemoveAllListeners();
			onContentDismiss.RemoveAllListeners();
			onVideoCompleted.RemoveAllListeners();

			Tapjoy.OnVideoComplete -= HandlePlacementVideoCompleted;
		}


		// Called when the content for a placement has successfully loaded from the Tapjoy servers
		private void HandlePlacementRequestSuccess(TJPlacement placement) {

			// Every handler gets every placement's events; this filter keeps the callbacks tied to
			// this placement.
			if ( this.placement != placement ) return;
			
			// Clearing the flag lets the next Preload send a new request.
			isPreloading = false;
			
			TapjoyIntegration.Log("TapjoyPlacementHandler.HandlePlacementRequestSuccess - Succesfully requested the placement content for : "+placement.GetName());
			// Success keeps the callbacks, so show callbacks added later can still run.
			onRequestSuccess.Invoke();
		}
		
		
		// Called when the content for a placement fails to load properly from the Tapjoy servers
		private void HandlePlacementRequestFailure(TJPlacement placement, string error) {
			
			if ( this.placement != placement ) return;
			
			isPreloading = false;
			
			TapjoyIntegration.Log("TapjoyPlacementHandler.HandlePlacementRequestFailure - Failed to request the placement content for : "+placement.GetName()+". ERROR : "+error);
			onRequestFailure.Invoke();
			// After a failure no show follows, so all queued callbacks are dropped.
			ClearCallbacks();
		}
		
		
		// Called when the content is actually ready to display
		private void HandlePlacementContentReady(TJPlacement placement) {

			if ( this.placement != placement ) return;
		
			TapjoyIntegration.Log("TapjoyPlacementHandler.HandlePlacementContentReady - Placement content is ready for : "+placement.GetName());
			onContentReady.Invoke();
		}
		
		
		// Called when the content is actually being shown to the user
		private void HandlePlacementContentShow(TJPlacement placement) {
			
			if ( this.placement != placement ) return;

			TapjoyIntegration.Log("TapjoyPlacementHandler.HandlePlacementContentShow - Succesfully show placement content for : "+placement.GetName());
			onContentShow.Invoke();
		}


		// Called when the content (created with Show Content) is completed
		private void HandlePlacementContentDismiss(TJPlacement placement) {
			
			if ( this.placement != placement ) return;
			
			TapjoyIntegration.Log("TapjoyPlacementHandler.HandlePlacementContentDismiss - Placement content was dismissed for : "+placement.GetName());

			// Unsubscribes before invoking, so a video completion reported after the dismiss no
			// longer reaches this handler.
			Tapjoy.OnVideoComplete -= HandlePlacementVideoCompleted;
            onContentDismiss.Invoke();
			ClearCallbacks();
		}


		private void HandlePlacementVideoCompleted() {

			TapjoyIntegration.Log("TapjoyPlacementHandler.HandlePlacementVideoCompleted - Placement is Completed.");

			// Analytics are told of the completion before the caller's callback runs.
			analytic.AdsComplete(placement);

			Tapjoy.OnVideoComplete -= HandlePlacementVideoCompleted;

            onVideoCompleted.Invoke();
			// Because this clears the dismiss callback too, a dismiss after a completed video runs
			// none of the caller's callbacks.
			ClearCallbacks();
		}
	}
}
