/*
 * Holds a list of Shader references set in the Inspector, with no behaviour of its own.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorvaTor {
  public class ShaderList : MonoBehaviour {

    public List<Shader> shaders = new List<Shader>();


  }
}
