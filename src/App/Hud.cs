using DG.Tweening;
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.UI;

namespace App
{
    /// <summary>
    /// Controller of the Hud scene, the overlay of a level. It binds itself for injection and holds
    /// its panels for the tower menu, the tutorials and the end of the level.
    /// </summary>
    public class Hud : SceneController
    {
        [Header("Hud")]
        public HudInteractivity interactivity;
        public HudSpeed speed;
        public WaveIndicatorManager waveIndicators;
        public CircleMenu circleMenu;
        public UnitInfo unitInfo;
        public HeroMenu heroMenu;
        public HudResources resources;
        public TextCallout callout;

        [Header("End")]
        public Image vignette;
        public Color winColor = new Color(1, 0.85f, 0.3f, 0.6f);
        public Color loseColor = new Color(0.6f, 0, 0, 0.7f);

        protected override void Awake()
        {
            base.Awake();
            Injector.Bind<Hud>(this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Injector.Unbind<Hud>();
        }

        // Fades in the vignette of a won or lost level
        public Tweener EndVignette(bool won, float duration)
        {
            Color color = won ? winColor : loseColor;
            vignette.gameObject.SetActive(true);
            vignette.color = new Color(color.r, color.g, color.b, 0);
            return vignette.DOFade(color.a, duration);
        }
    }
}
