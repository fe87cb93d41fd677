/*
 * Take starts a coroutine that reads the whole screen into a new RGB texture and hands it to
 * onComplete. Nothing here destroys that texture.
 */
using System;
using System.Collections;
using UnityEngine;

namespace App
{
    // Captures the screen as the camera shows it (GameplayEnd's freeze frame)
    public class Screenshot : MonoBehaviour
    {
        public void Take(Action<Texture2D> onComplete)
        {
            StartCoroutine(Capture(onComplete));
        }

        IEnumerator Capture(Action<Texture2D> onComplete)
        {
            // ReadPixels needs the frame fully rendered, which it is at the end of the frame.
            yield return new WaitForEndOfFrame();

            var texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            texture.Apply();
            onComplete(texture);
        }
    }
}
