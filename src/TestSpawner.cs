/*
 * Spawns a square grid of prefab copies around the origin at start, then keeps the main camera
 * circling the origin.
 */
using UnityEngine;

public class TestSpawner : MonoBehaviour {
    public Transform prefab;
    public int size = 10;
    public int distance = 2;

    void Start() {
        var c = 0;
        // Runs from -size to size - 1 on each axis, so size 10 gives 20 by 20, or 400 objects.
        for (var x = -size; x < size; x++) {
            for (var z = -size; z < size; z++) {
                var o = Instantiate(prefab);
                o.Translate(new Vector3(x * distance, 0, z * distance));
                c++;
            }
        }
        Debug.Log(c + " objects");
    }

    void Update() {
        Camera.main.transform.RotateAround(Vector3.zero, new Vector3(0, 1, 0), 5 * Time.deltaTime);
    }
}
