/*
 * Shared animation entry points: static instances of each animation group, a delay helper, and a
 * cache of first-seen anchored positions used to return animated panels to their layout spot.
 */
using System;

using DG.Tweening;
using LorvaTor;
using UnityEngine;

namespace UI{

	[Serializable]
	public class AnimationCurves{
		//Bloop
		public AnimationCurve bloop;
		public AnimationCurve error;
		public AnimationCurve pop;
		public AnimationCurve move;
	}

	public class Animations {
		
		/// <summary>
		/// Can stay null, in which case FeedbackAnimations falls back to built-in eases.
		/// </summary>
		public static AnimationCurves curves;

		//Instances
		public static MoveAnimations move = new MoveAnimations();
		public static PopAnimations pop = new PopAnimations();
		public static FeedbackAnimations feedback = new FeedbackAnimations();
		public static FadeAnimations fade = new FadeAnimations();
		public static ScaleAnimationss scale = new ScaleAnimationss();
		public static SlideAnimations slide = new SlideAnimations();

		public static Delay DelayCallTo(Action to, float seconds, Transform context){ return LorvaTor.Delay.DelayCallTo(to, seconds, context);}

		public static Color ColorAlpha(Color color, float alpha = 1){
			// Keeps RGB and replaces alpha, e.g. white with alpha 0.5 gives (1, 1, 1, 0.5).
			return new Color(color.r, color.g, color.b, alpha);
		}
	}

	public class AnimationHelper{
		/// <summary>
		/// Static, so entries are shared by every caller and stay until ClearAnchor removes them.
		/// </summary>
		protected static System.Collections.Generic.Dictionary<RectTransform, Vector2> initPositions = new System.Collections.Generic.Dictionary<RectTransform, Vector2>();
		
		public static Vector2 GetAnchor(RectTransform target){
			//get initial position hash
			if(initPositions.ContainsKey(target)){
				return initPositions[target];
			}
			
			// The first call records the current position, so later calls return it even after the
			// target has moved.
			initPositions[target] = target.anchoredPosition;
			return target.anchoredPosition;
		}


		public static void ClearAnchor(RectTransform target){
			if(target == null || !initPositions.ContainsKey(target)){
				return;
			}

			initPositions.Remove(target);
		}

		public static Vector2 ResetAnchor(RectTransform target){
			//get initial position hash
			Vector2 anchor = GetAnchor(target);
			
			//Kill if it exists
			DOTween.Kill(target, false);
			
			//reset
			target.anchoredPosition = anchor;

			return anchor;
		}
	}
}
