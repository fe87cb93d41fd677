using UnityEngine;
using UnityEngine.UI;

namespace LorvaTor.UI
{
    /// <summary>
    /// Colour adjustments of an Image: saturation, an additive colour (add x addColor) and
    /// brightness. UpdateMaterial writes them into the material (a colour-adjust shader) when there
    /// is one; the tweaks themselves draw nothing.
    /// </summary>
    public class ColorTweaks : MonoBehaviour
    {
        [Range(0, 2)]
        public float saturation = 1;
        [Range(0, 1)]
        public float add;
        public Color addColor = Color.white;
        public float brightness = 1;

        [Tooltip("Colour-adjust material of the image")]
        public Material material;

        public static ColorTweaks CheckIn(Image target)
        {
            ColorTweaks tweaks = target.GetComponent<ColorTweaks>();
            if (tweaks == null)
            {
                tweaks = target.gameObject.AddComponent<ColorTweaks>();
            }
            return tweaks;
        }

        public void SetAdd(float add)
        {
            this.add = add;
            UpdateMaterial();
        }

        public void SetSaturation(float saturation)
        {
            this.saturation = saturation;
            UpdateMaterial();
        }

        public void UpdateMaterial()
        {
            if (material == null) return;

            material.SetFloat("_Saturation", saturation);
            material.SetFloat("_Brightness", brightness);
            material.SetColor("_AddColor", addColor * add);
        }
    }
}
