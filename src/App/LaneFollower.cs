/*
 * Moves an object along a lane, node by node, toward each node's sideways-offset position. It
 * slerps its rotation toward the travel direction and keeps distance-to-end figures for other code
 * to read. Start places the object at the lane input unless a target is already set. Each frame
 * UpdateTransform runs before UpdateTarget, so the switch to the next target uses this frame's
 * distance. When the last node is passed, onEndOfLane fires and movement stops.
 */
using UnityEngine;
using UnityEngine.Events;

namespace App
{
	public class LaneFollowerEvent : UnityEvent<LaneFollower> {}
	
	public class LaneFollower : MonoBehaviour
	{
		public Lane lane;
		public bool paused;
		public LaneNode target;
		public Stat movementSpeed = new Stat(1);
		
		[Range(0, 10)]
		public float rotationSpeed = 5;
		public Vector3 offset;
		
		public LaneFollowerEvent onEndOfLane = new LaneFollowerEvent();

		[LorvaTor.ReadOnly]
		public float distanceToEnd;
		[LorvaTor.ReadOnly]
		public float distanceToTarget;
		[LorvaTor.ReadOnly]
		public float distanceFromTargetToEnd;
		[LorvaTor.ReadOnly]
		public Vector3 directionToTarget;
		[LorvaTor.ReadOnly]
		public Vector3 offsetedTargetPosition;
		
		private void Start()
		{
			if (lane != null)
			{
				if(target == null)
				{
					// This needs input to have a next node, because the object is placed at input
					// and aimed at the node after it.
					target = lane.input.next;
					transform.position = lane.input.GetRelativePosition(offset);
					transform.LookAt(target.GetPositionWithOffset(offset));
				}
				
				InitTarget();
			}
		}
		
		private void InitTarget()
		{
			offsetedTargetPosition = target.GetPositionWithOffset(offset);
			
			distanceFromTargetToEnd = 0;
				
			// Sums the raw node-to-node spans that LaneNode.Start computed, so the offset path is
			// only approximated.
			for (LaneNode node = target; node != null; node = node.next)
			{
				distanceFromTargetToEnd += node.distanceToNext;
			}
		}
		
		private void UpdateTransform()
		{
			directionToTarget = offsetedTargetPosition - transform.position;
			distanceToTarget = directionToTarget.magnitude;
			distanceToEnd = distanceFromTargetToEnd + distanceToTarget;
			
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(directionToTarget), rotationSpeed * Time.deltaTime);
			transform.position = Vector3.MoveTowards(transform.position, offsetedTargetPosition, movementSpeed.value * Time.deltaTime);
		}
		
		private void UpdateTarget()
		{
			// The target is switched once less than one frame's step remains, so the object does
			// not overshoot or stall. The new target stays null after the last node, which stops
			// Update.
			if (distanceToTarget < movementSpeed.value * Time.deltaTime)
			{
				target = target.next;
				
				if (target == null)
				{
					onEndOfLane.Invoke(this);
				}
				else
				{
					InitTarget();
				}
			}
		}
		
		private void Update()
		{
			if (target != null && !paused)
			{
				UpdateTransform();
				UpdateTarget();
			}
		}
		
		public void Pause()
		{
			paused = true;
		}
		
		public void Resume()
		{
			paused = false;
		}

		private void OnDrawGizmos()
		{
			Gizmos.color = Color.white;
			Gizmos.DrawRay(transform.position, directionToTarget);
		}
	}
}
