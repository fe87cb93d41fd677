/*
 * Marks one point on a lane and gives positions beside it for followers. Start caches the distance
 * to the next node, and ExecuteInEditMode makes this run in the editor too.
 */
using UnityEngine;

namespace App
{
	[ExecuteInEditMode]
	public class LaneNode : MonoBehaviour
	{
		public LaneNode previous;
		public LaneNode next;
		[LorvaTor.ReadOnly]
		public float distanceToNext;

		public Color color = Color.black;

		private static Quaternion quaternion90Up = Quaternion.AngleAxis(90, Vector3.up);

		private void Start()
		{
			distanceToNext = (next == null) ? 0 : (next.transform.position - transform.position).magnitude;
		}
		
		public Vector3 GetRelativePosition(Vector3 offset)
		{
			if (next == null)
				return transform.position;

			Vector3 dirNext = (next.transform.position - transform.position).normalized;

			// The x offset goes sideways, along the direction to next rotated 90 degrees about up.
			// The y offset goes up and the z offset goes along the lane.
			return transform.position - quaternion90Up * dirNext * offset.x + Vector3.up * offset.y + dirNext * offset.z;
		}
		
		/// <summary>
		/// At an end node the offset runs perpendicular to the single segment. At an inner node it
		/// runs along the horizontal bisector, flipped by the turn direction so it stays on one
		/// side, and is divided by the sine of the half-angle so the point stays offset.x from both
		/// segments. At a right-angle corner an offset of 1 becomes about 1.414.
		/// </summary>
		public Vector3 GetPositionWithOffset(Vector3 offset)
		{
			Vector3 pos = transform.position;
			Vector3 offsetVector;
			float newOffset = offset.x;

			if (next == null)
			{
				offsetVector = quaternion90Up * (previous.transform.position - pos);
			}
			else if (previous == null)
			{
				offsetVector = quaternion90Up * (pos - next.transform.position);
			}
			else
			{
				Vector3 nextProj   = Vector3.ProjectOnPlane(next.transform.position, Vector3.up);
				Vector3 prevProj   = Vector3.ProjectOnPlane(previous.transform.position, Vector3.up);
				Vector3 posProj    = new Vector3(pos.x, 0, pos.z);

				Vector3 toPrevious = prevProj - posProj;
				Vector3 toNext     = nextProj - posProj;

				offsetVector = (toPrevious.normalized + toNext.normalized);

				if (offsetVector == Vector3.zero) // a node in a straight line: square to the lane
					offsetVector = quaternion90Up * toPrevious;

				if (Vector3.Cross(toPrevious, toNext).y < 0)
					offsetVector = - offsetVector;

				newOffset /= Mathf.Sin(Vector3.Angle(toPrevious, offsetVector) * Mathf.Deg2Rad);
			}

			return pos + offsetVector.normalized * newOffset + Vector3.up * offset.y;
		}
		
		private void OnDrawGizmos()
		{
			Gizmos.color = color;
			Gizmos.DrawSphere (transform.position, 0.2f);
		}
	}
}
