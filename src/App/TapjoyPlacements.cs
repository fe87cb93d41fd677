/*
 * Keeps one TapjoyPlacementHandler for each TapjoyPlacementType value and runs the show flow.
 * InitHandlers is called after the SDK connects and builds the handlers; until then Preload only
 * starts a connection. Show checks connectivity and pushes a loading scene. It preloads when
 * needed, shows the content, and removes the loading scene when the show completes, is dismissed
 * or fails. The caller's onComplete runs after a completed video, and onDismiss runs when the show
 * is dismissed or given up.
 */
namespace App {
using UnityEngine;
using System.Collections.Generic;
using UI;
using TapjoyUnity;
using LorvaTor;
using LorvaTor.Injection;

	/// <summary>
	/// A UnityEvent whose listeners receive one bool.
	/// </summary>
	public class PlacementCallbackEvent : UnityEngine.Events.UnityEvent<bool> {}

	public class TapjoyPlacements : MonoBehaviour {

		public ConnectionCallout connectionCalloutPrefab;
		public Hub hub;

		[Inject(false)] Scenes scenes = null;


		/// <summary>
		/// Guards InitHandlers so placements are created only once, even across reconnects.
		/// </summary>
		private bool isInit = false;
		private Dictionary<TapjoyPlacementType, TapjoyPlacementHandler> handlersByType = new Dictionary<TapjoyPlacementType, TapjoyPlacementHandler>();


		private void Start() {
			Injector.Inject(this);
		}


		public void InitHandlers() {
		
			// do not re Init
			if ( isInit ) return;

			handlersByType = new Dictionary<TapjoyPlacementType, TapjoyPlacementHandler>();

			foreach ( TapjoyPlacementType placementType in System.Enum.GetValues(typeof(TapjoyPlacementType)) ) {
					
				// The enum member's name becomes the placement name passed to the SDK.
				var placement = TJPlacement.CreatePlacement(placementType.ToString());
				
				handlersByType[placementType] = new TapjoyPlacementHandler(placement);
			}
			
			isInit = true;

			TapjoyIntegration.Log("Init "+handlersByType.Count+" differents placements");
		}


		/// <summary>
		/// Returns false before the handlers exist, and in that case starts a connection if none is
		/// open.
		/// </summary>
		public bool Preload(TapjoyPlacementType placementType) {

			var handler = GetHandler(placementType);

			if ( handler != null ) {
				handler.Preload();
				return true;
			}
			else if (!Tapjoy.IsConnected) Tapjoy.Connect();

			return false;
		}


		public bool Show(TapjoyPlacementType placementType, UnityEngine.Events.UnityAction onComplete = null, UnityEngine.Events.UnityAction onDismiss = null) {

			// If the SDK is offline, it reconnects only when a network is reachable. It shows the
			// no-connection callout on the topmost canvas either way and reports the show as
			// dismissed.
			if ( !Tapjoy.IsConnected ) {

				if ( Application.internetReachability != NetworkReachability.NotReachable ) Tapjoy.Connect();	
				ConnectionCallout.SpawnNoConnection(connectionCalloutPrefab, GetHighestCanvas().transform, true);	
				if ( onDismiss != null ) onDismiss.Invoke();
				return false;
			}

			// A second check, made with the app's own connectivity test after the SDK reports
			// connected.
			if ( !ConnectionCallout.IsConnected() ) {
				ConnectionCallout.SpawnNoConnection(connectionCalloutPrefab, GetHighestCanvas().transform, true);	
				if ( onDismiss != null ) onDismiss.Invoke();
				return false;
			}

			TapjoyIntegration.Log("TapjoyPlacements.Show() - IsConnected");

			// The rest runs once the Synchronize loading scene is pushed; Show returns true before
			// any content loads.
			scenes.Push("Synchronize",
				(SceneResult resultLoading) => {

					var _scene = resultLoading.controller as Synchronize;

					_scene.localize.SetTerm("tapjoy_loading");

					TapjoyPlacementHandler _handler = GetHandler(placementType);

					// After preload we can show the placement
					UnityEngine.Events.UnityAction _callbackPreload = () => {

						// Runs after a successful preload or directly. If content is still
						// missing, it closes the loading scene and treats the show as dismissed.
						if ( !_handler.IsContentAvailable() ) {
							
							TapjoyIntegration.Log("TapjoyPlacements.Show() - Still no Content available ");
							_handler.ClearCallbacks();
							_scene.Remove();
							if ( onDismiss != null ) onDismiss.Invoke();
							
						}
						else {

							// The first null means no content-ready callback.
							_handler.Show(
								
								null,
								() => {
									// On video completed
									_scene.Remove();
									if ( onComplete != null ) onComplete.Invoke();
								},
								() => {
									// On content dismiss
									_scene.Remove();
									if ( onDismiss != null ) onDismiss.Invoke();
								}
							);
						}
					};
					
					// Preload before display the placement
					if ( !_handler.IsContentAvailable() && !_handler.IsReady() ) {
						
						TapjoyIntegration.Log("TapjoyPlacements.Show() - No Content available, try preload");
						
						// A preload is needed only when content is neither available nor ready. A
						// failed request closes the loading scene and reports a dismiss.
						_handler.Preload(
							
							_callbackPreload,
							// force onDismiss if failed
							() => {
								_scene.Remove();
								if ( onDismiss != null ) onDismiss.Invoke();
							}
						);
					}
					else {
						TapjoyIntegration.Log("TapjoyPlacements.Show() - showPlacement");
						_callbackPreload.Invoke();
					}
				}
			);

			return true;
		}


		/// <summary>
		/// Returns null for any type not in the dictionary, and the dictionary is empty before
		/// InitHandlers.
		/// </summary>
		private TapjoyPlacementHandler GetHandler(TapjoyPlacementType placementType) {

			if ( handlersByType.ContainsKey(placementType) ) {
				return handlersByType[placementType];
			}

			return null;
		}


		/// <summary>
		/// Picks the canvas with the highest sortingOrder; on a tie the first one found stays.
		/// Returns null when there is no canvas.
		/// </summary>
		private Canvas GetHighestCanvas() {
			
			var canvas = FindObjectsOfType<Canvas>();
			Canvas bestCanvas = null;
			
			for ( int i=0; i<canvas.Length; ++i ) {
				if ( bestCanvas == null ) {
					bestCanvas = canvas[i];
				}
				else if ( canvas[i].sortingOrder > bestCanvas.sortingOrder ) {
					bestCanvas = canvas[i];
				}
			}
			
			return bestCanvas;
		}

	}
}
