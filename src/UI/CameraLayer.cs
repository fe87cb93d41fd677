using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// A layer of the UI that shows what a camera (source, usually rendering its own scene) sees,
	/// through a RawImage. It keeps the camera and the image; it draws nothing.
	/// </summary>
	public class CameraLayer : MonoBehaviour
	{
		[Tooltip("Camera rendering the layer's content")]
		public Camera source;
		[Tooltip("Image showing the camera's output")]
		public RawImage image;

		protected virtual void Awake()
		{
			if (image == null)
				image = GetComponent<RawImage>();
		}

		protected virtual void Start()
		{
		}
	}
}
