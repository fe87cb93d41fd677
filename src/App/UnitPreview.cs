/*
 * Turns a unit into a translucent, pulsing preview. CheckIn attaches ShaderSwap, MaterialAlpha and
 * UnitPreview together, and Remove destroys all three together. Awake swaps in a transparent
 * shader and starts an alpha yoyo on the swapped materials. Enabling or disabling the preview
 * toggles both helper components.
 */
using UnityEngine;

using App;
using LorvaTor;
using static LorvaTor.Easing;

namespace App
{
    public class UnitPreview : MonoBehaviour
    {
        public const string shader = "LorvaTor/Unlit/Transparent Color";

        /// <summary>
        /// Passing enabled as false removes the preview and returns null; repeated calls reuse an
        /// existing preview instead of adding duplicates.
        /// </summary>
        public static UnitPreview CheckIn(Transform target, bool enabled = true)
        {
            if (!enabled)
            {
                Remove(target);
                return null;
            }

            var preview = target.GetComponent<UnitPreview>();
            if (preview == null)
            {
                target.gameObject.AddComponent<ShaderSwap>();
                target.gameObject.AddComponent<MaterialAlpha>();
                // Added after its helpers because Awake runs during AddComponent on an active
                // object and fetches both of them.
                target.gameObject.AddComponent<UnitPreview>();
            }

            return target.GetComponent<UnitPreview>();
        }

        public static void Remove(Transform target)
        {
            // Does nothing for a target without a preview.
            if (target.GetComponent<UnitPreview>() == null)
            {
                return;
            }

            Destroy(target.GetComponent<ShaderSwap>());
            Destroy(target.GetComponent<MaterialAlpha>());
            Destroy(target.GetComponent<UnitPreview>());
        }

        void Awake()
        {
            GetComponent<ShaderSwap>().Set(Shader.Find(shader));
            // Gives the alpha animator the swapped materials, so the fade affects the transparent
            // copies.
            GetComponent<MaterialAlpha>().materials = GetComponent<ShaderSwap>().materials;
            GetComponent<MaterialAlpha>().Yoyo(0.8f, 0.3f, 1.1f, Ease.SineInOut);
        }

        void OnEnable()
        {
            GetComponent<ShaderSwap>().enabled = true;
            GetComponent<MaterialAlpha>().enabled = true;
        }

        void OnDisable()
        {
            GetComponent<ShaderSwap>().enabled = false;
            GetComponent<MaterialAlpha>().enabled = false;
        }
    }
}
