/*
 * Swaps the shader on every SkinnedMeshRenderer under this object while it is enabled, and
 * restores the original shaders when it is disabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorvaTor {
  public class ShaderSwap : MonoBehaviour {

    public Shader shader;

    [ReadOnly]
    public List<Material> materials;
    private Dictionary<SkinnedMeshRenderer, Shader> shaderMap;

    void Start() {
      // OnEnable has already run once before Start, so Set runs twice on the first frame; the
      // second pass only reassigns the shader.
      OnEnable();
    }

    void OnEnable() {
      if (shader != null)
        Set(shader);
    }

    void OnDisable() {
      Reset();
    }

    public void Set(Shader shader) {

      this.shader = shader;

      // Original shaders are recorded only on the first Set after a Reset, so repeated Set calls
      // don't overwrite them. Renderers added later are swapped but not recorded.
      var collectUsefulMaterials = false;
      if (shaderMap == null) {
        collectUsefulMaterials = true;
        shaderMap = new Dictionary<SkinnedMeshRenderer, Shader>();
        materials = new List<Material>();
      }

      var skinnedMeshRenderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();

      foreach (var meshRenderer in skinnedMeshRenderers) {

        if (collectUsefulMaterials) {
          shaderMap[meshRenderer] = meshRenderer.material.shader;
          materials.Add(meshRenderer.material);
        }

        meshRenderer.material.shader = shader;
      }
    }

    public void Reset() {
      if (shaderMap == null) return;

      foreach (var meshRenderer in shaderMap.Keys) {
        meshRenderer.material.shader = shaderMap[meshRenderer];
      }

      shaderMap = null;
    }
  }
}
