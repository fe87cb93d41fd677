/*
 * Drives the alpha of a list of materials, either directly through SetAlpha or each frame from a
 * yoyo Tween advanced with unscaled time. The colour is forced to white, so any tint in _Color is
 * replaced.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorvaTor {
  public class MaterialAlpha : MonoBehaviour {

    public List<Material> materials;

    void SetAlpha(Material material, float alpha) {
      material.SetColor("_Color", new Color(1f, 1f, 1f, alpha));
    }

    public Tween tween;

    public void SetAlpha(float alpha) {
      if (materials == null) return;

      foreach (var material in materials) {
        SetAlpha(material, alpha);
      }
    }

    public Tween Yoyo(float start, float end, float duration, Easing.Ease ease = Easing.Ease.SineInOut) {
      tween = new Tween(start, end, duration).SetEase(ease).SetYoyo(true);
      return tween;
    }

    void Update() {
      if (tween != null) {
        var value = tween.Update(Time.unscaledDeltaTime);
        SetAlpha(value);
      }
    }
  }
}
