// The level scenes that Level.scene names, as the scenes held them: the camera rig (GameCamera with its
// movement, zoom, gestures and screenshot; the camera itself a child, looking down the level towards -z) and
// the level's bounds, the lanes (a Lane named as WaveSpawn.lane, its LaneNodes as children, entrance first),
// the "TowersFoundations" root with the TowerFoundation spots (TowerFoundation1, 2, ...), the hero spawns
// (tagged HeroSpawn) and the path tiles along each lane (PathN, meshes named "path_N", which the player taps
// to send a hero there). Each lane runs along z, from z = 12 to z = -12, turning at each node (a lane's
// follower needs a turn at every inner node to find its way past it).
using App;
using UnityEngine;

namespace Start
{
    public static class LevelScenes
    {
        [Scene("Level1")]
        static void Level1() => Build(new[] { 0f }, new[] { (4f, 6f), (-4f, 0f), (4f, -6f) }, new[] { (-2.5f, 9f), (2.5f, -9f) });

        [Scene("Level2")]
        static void Level2() => Build(new[] { -5f, 5f }, new[] { (0f, 6f), (0f, -2f), (-9f, 0f), (9f, 0f) }, new[] { (-2f, 9f), (2f, -9f) });

        static GameObject At(string name, float x, float z, Transform parent = null)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, 0, z);
            return go;
        }

        static void Build(float[] lanes, (float x, float z)[] foundations, (float x, float z)[] heroSpawns)
        {
            var bounds = At("Bounds", 0, 0).AddComponent<BoxCollider>();
            bounds.size = new Vector3(36, 1, 36);
            bounds.enabled = false;
            bounds.gameObject.layer = 2; // Ignore Raycast

            var rig = At("GameCamera", 0, 0);
            var cam = At("Camera", 0, 9, rig.transform).AddComponent<Camera>();
            cam.tag = "MainCamera";
            cam.transform.localPosition = new Vector3(0, 14, 9);
            cam.transform.localRotation = Quaternion.Euler(60, 180, 0);
            var zoom = rig.AddComponent<CameraZoom>();
            zoom.target = cam;
            zoom.maximum = 3;
            var movement = rig.AddComponent<CameraMovement>();
            movement.target = cam;
            movement.cameraZoom = zoom;
            movement.levelBounds = bounds;
            var gestures = rig.AddComponent<CameraGestures>();
            gestures.cameraZoom = zoom;
            gestures.cameraMovement = movement;
            rig.AddComponent<GameCamera>().cam = cam;
            rig.AddComponent<Screenshot>();

            At("SunLight", 0, 0).AddComponent<Light>();

            var paths = 0;
            for (int l = 0; l < lanes.Length; l++)
            {
                var lane = At("Lane" + (l + 1), lanes[l], 0).AddComponent<Lane>();
                for (int n = 0; n < 5; n++) // a node where the lane turns, every 6 units
                    At("Node (" + n + ")", (n % 4 == 0 ? 0 : n == 2 ? -1.5f : 1.5f) * (l == 0 ? 1 : -1), 12 - 6 * n, lane.transform).AddComponent<LaneNode>();
                for (int p = 0; p < 2; p++)
                {
                    var name = "path_" + ++paths;
                    At("Path" + paths, lanes[l], 6 - 12 * p).AddComponent<MeshFilter>().sharedMesh =
                        new Mesh { name = name, bounds = new Bounds(Vector3.zero, new Vector3(4, 0.1f, 12)) };
                }
            }

            var root = At("TowersFoundations", 0, 0);
            for (int f = 0; f < foundations.Length; f++)
            {
                var foundation = At("TowerFoundation" + (f + 1), foundations[f].x, foundations[f].z, root.transform);
                foundation.AddComponent<BoxCollider>().size = new Vector3(2, 0.2f, 2);
                foundation.AddComponent<TowerFoundation>();
            }

            for (int h = 0; h < heroSpawns.Length; h++) At("HeroSpawn" + (h + 1), heroSpawns[h].x, heroSpawns[h].z).tag = "HeroSpawn";
        }
    }
}
