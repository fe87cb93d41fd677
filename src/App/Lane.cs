/*
 * Keeps the LaneNode children as a chain, linked in hierarchy order on Awake, with the first child
 * as input and the last as output. Editor helpers rename, reverse and relink the children, and the
 * gizmos draw the chain by walking next from input. Queries find the nearest node, the node to
 * head for next, a lane by its object name, and the nearest point on any lane in the scene.
 */
using System.Linq;
using UnityEngine;
using LorvaTor;

namespace App
{
	public class Lane : MonoBehaviour
	{
		public LaneNode input;
		public LaneNode output;
		public Color lineColor = Color.yellow;

		private void Awake()
		{
			AutoLinkNodes();
		}
		
		/// <summary>
		/// Gives each node its hierarchy neighbours as previous and next, with null at the ends, so
		/// gizmos and followers can walk the chain. With no children, the links and input/output
		/// are left unchanged.
		/// </summary>
		public void AutoLinkNodes()
		{
			LaneNode[] nodes = GetNodes();

			if (nodes.Length == 0)
				return;
			
			for (int i = 0; i < nodes.Length; i++)
			{
				nodes[i].previous = (i > 0) ? nodes[i-1] : null;
				nodes[i].next 	  = (i < nodes.Length-1) ? nodes[i+1] : null;
			}
			
			input = nodes[0];
			output = nodes[nodes.Length-1];
		}
		
		public void RenameNodes()
		{
			int i = 0;
			
			foreach (LaneNode node in GetNodes())
			{
				node.name = "Node (" + i++ + ")";
			}
		}

		/// <summary>
		/// For direct children this mirrors the order: [A,B,C] becomes [B,C,A] after A moves to
		/// index 2, then [C,B,A] after B moves to index 1, and C then stays at 0. Renaming and
		/// relinking afterwards swaps input and output.
		/// </summary>
		public void ReverseNodes()
		{
			LaneNode[] nodes = GetNodes();
			int i = 0;
			
			foreach (LaneNode node in nodes)
			{
				node.transform.SetSiblingIndex(nodes.Length - i - 1);
				i++;
			}
			
			RenameNodes();
			AutoLinkNodes();
		}

		public LaneNode[] GetNodes()
		{
			return GetComponentsInChildren<LaneNode>();
		}
		
		private void OnDrawGizmos()
		{
			Gizmos.color = lineColor;

			for (LaneNode curr = input; curr != null; curr = curr.next)
			{
				curr.color = curr == input ? Color.green : curr == output ? Color.red : Color.black;

				if (curr.next != null)
				{
					Gizmos.DrawLine(curr.transform.position, curr.next.transform.position);
				}
			}
		}
		
		public LaneNode GetCloserNode(Vector3 from)
		{
			// Nodes 1000 units away or more are never chosen, so this returns null for an empty
			// lane or one whose nodes are all that far away.
			float currMagnitude = 1000;
			LaneNode[] nodes = GetNodes();
			LaneNode closer = null;

			foreach (LaneNode node in nodes)
			{
				float nodeMagnitude = (from - node.transform.position).magnitude;
				
				if (nodeMagnitude < currMagnitude)
				{
					currMagnitude = nodeMagnitude;
					closer = node;
				}
			}
			
			return closer;
		}
		
		public LaneNode GetNextNode(Vector3 from)
		{
			LaneNode node = GetCloserNode(from);
			
			if (node == null || node.next == null)
				return node;

			// Example: with node at x=0, next at x=10 and from at x=5, the angle is 0, so next is
			// returned because from is already past node. With from at x=-5, the angle is 180 and
			// node is returned.
			float angle = Vector3.Angle(node.transform.position - from, node.transform.position - node.next.transform.position);
			
			if (angle < 90)
				return node.next;
			
			return node;
		}
		
		public static Lane GetLane(string laneName)
		{
			Lane[] lanes = FindObjectsOfType<Lane>();
			
			foreach (Lane lane in lanes)
			{
				// Returns the first match in FindObjectsOfType order, or null if no lane has that
				// name.
				if (lane.name == laneName)
					return lane;
			}
			
			return null;
		}
		
		public static Vector3 GetPositionOnCloserLane(Vector3 origin)
		{
			Lane[] lanes = FindObjectsOfType<Lane>();
			LaneNode closerNode = null;
			float closerDistance = float.PositiveInfinity;

			foreach (Lane lane in lanes)
			{
				LaneNode node = lane.GetCloserNode(origin);
				if (node == null)
					continue;
				float distance = (node.transform.position - origin).magnitude;

				if (distance < closerDistance)
				{
					closerDistance = distance;
					closerNode = node;
				}
			}
			
			if (closerNode == null)
				return origin;

			Vector3 point = closerNode.transform.position;
			Vector3 pPrev = Vector3.zero;
			Vector3 pNext = Vector3.zero;
			bool isPreviousPointIsOnLane = false;
			bool isNextPointOnLane = false;

			if (closerNode.previous != null)
			{
				Vector3 prevPos = closerNode.previous.transform.position;
				pPrev = MathUtils.ProjectPointOnLine(origin, point, prevPos);

				// The projection counts as lying on this segment when it is no farther from the
				// neighbour than the closest node is.
				if ((prevPos - pPrev).magnitude <= (prevPos - point).magnitude)
					isPreviousPointIsOnLane = true;
			}
			
			if (closerNode.next != null)
			{
				Vector3 nextPos = closerNode.next.transform.position;
				pNext = MathUtils.ProjectPointOnLine(origin, point, nextPos);

				if ((nextPos - pNext).magnitude <= (nextPos - point).magnitude)
					isNextPointOnLane = true;
			}

			Vector3 result = point;
			
			// When both sides are valid, the projection nearer to origin wins. When neither is
			// valid, the node's own position is returned.
			if (isPreviousPointIsOnLane && isNextPointOnLane)
				result = (origin - pPrev).magnitude > (origin - pNext).magnitude ? pNext : pPrev;
			else if (isPreviousPointIsOnLane)
				result = pPrev;
			else if (isNextPointOnLane)
				result = pNext;

			return result;
		}
	}
}
