using UnityEngine;

namespace UI
{
	/// <summary>
	/// Blurs the texture of the RawImage it sits on (the freeze frame behind popups). It only keeps
	/// the blur size: nothing is drawn here.
	/// </summary>
	public class TextureBlurEffect : MonoBehaviour
	{
		[Tooltip("Blur radius, 0 shows the texture sharp")]
		public float blurSize;
	}
}
