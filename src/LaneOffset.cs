/*
 * In the scene view, draws where each node of the chosen lane lands after the offset is applied,
 * with red lines from each node to its shifted point and between shifted points.
 */
using UnityEngine;
using App;

public class LaneOffset : MonoBehaviour {
    public Lane lane;
    public Vector3 offset = new Vector3(0, 0, 0);

    void Start() {

    }

    void OnDrawGizmos() {
        if (lane == null)
            return;

        var prev = new Vector3();

        foreach (var n in lane.GetNodes()) {
            var pos = n.GetPositionWithOffset(offset);
            Gizmos.color = n.color;
            Gizmos.DrawSphere(pos, 0.2f);

            Gizmos.color = Color.red;
            Gizmos.DrawLine(n.transform.position, pos);
            // No line is drawn into the input node, and before the first node prev is still the
            // zero vector.
            if (n != lane.input) {
                Gizmos.DrawLine(prev, pos);
            }
            prev = pos;
        }
    }

}
