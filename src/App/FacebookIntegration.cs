using UnityEngine;

namespace App
{
	/// <summary>
	/// The Facebook service that Main binds; the game calls nothing on it.
	/// </summary>
	public class FacebookIntegration : MonoBehaviour
	{
	}
}
