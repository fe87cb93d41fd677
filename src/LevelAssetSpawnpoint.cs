/*
 * Editor marker for level asset spawnpoints: draws a colored sphere of radius 0.5 at its position
 * when showGizmos is on.
 */
using UnityEngine;

public class LevelAssetSpawnpoint : MonoBehaviour
{
	public enum LevelAssetSpawnpointColor
	{
		BLUE,
		RED,
		YELLOW,
		GREEN
	}

	public LevelAssetSpawnpointColor color;
	public bool showGizmos = true;

	private void OnDrawGizmos ()
	{
		if (showGizmos)
		{
			Color oldColor = Gizmos.color;
			Gizmos.color = GetGizmosColor ();
			Gizmos.DrawSphere (transform.position, 0.5f);
			// Restores the previous gizmo color so other gizmo drawing is not tinted.
			Gizmos.color = oldColor;
		}
	}

	private Color GetGizmosColor ()
	{
		switch (color)
		{
			// Unlisted values fall back to blue.
			case LevelAssetSpawnpointColor.BLUE:default:
				return Color.blue;
			case LevelAssetSpawnpointColor.RED:
				return Color.red;
			case LevelAssetSpawnpointColor.YELLOW:
				return Color.yellow;
			case LevelAssetSpawnpointColor.GREEN:
				return Color.green;
		}
	}
}
