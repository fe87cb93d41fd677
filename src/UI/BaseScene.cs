/*
 * Scene controller base that only adds an injected GameData field for subclasses to use.
 */
using UnityEngine;
using UnityEngine.UI;
using App;
using LorvaTor;
using LorvaTor.Injection;

namespace UI {
    public class BaseScene : SceneController {
        [Inject(false)]
        protected GameData gameData;
    }
}
