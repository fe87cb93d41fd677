/*
 * Draws a beam as a two-point line that grows from the source toward the target and changes width
 * over time. Both effects follow curves sampled by seconds since the last launch. The line is
 * hidden whenever there is no target.
 */
using UnityEngine;
using UnityEngine.UI;

namespace App
{
	public class LightAdvancedCannonBeam : Beam
	{
		public LineRenderer lineRenderer;
		public AnimationCurve lengthCurve;
		public AnimationCurve widthCurve;

		public Vector3 offset;

		private float lengthRatio;
		private float widthRatio;

		private Vector3 end;

		protected void Update()
		{
			if (target == null)
			{
				lineRenderer.enabled = false;
				return;
			}
			
			lineRenderer.enabled = true;
			
			// Seconds since LaunchAt, used as the curve's input.
			lengthRatio += Time.deltaTime;
			float lengthRate = lengthCurve.Evaluate(lengthRatio);

			// A curve value of 0.5 places the end halfway to the offset target point, and 1
			// reaches it.
			end = source.position + (target.position + offset - source.position) * lengthRate;
			lineRenderer.SetPositions(new Vector3[] { source.position, end });

			widthRatio += Time.deltaTime;
			float width = widthCurve.Evaluate(widthRatio);
			lineRenderer.SetWidth(width, width);
		}

		public override void LaunchAt(Target target, Transform source)
		{
			base.LaunchAt(target, source);
			// Restarting both ratios makes each new launch replay the grow and width curves from
			// the start.
			lengthRatio = 0;
			widthRatio = 0;
		}
	}
}
