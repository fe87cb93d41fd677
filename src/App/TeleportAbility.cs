/*
 * Runs a phased teleport. TeleportIn disables Hero, shows a fading clone at the destination, plays
 * particles and shrinks the hero. When the particles end, Update calls TeleportOut, which moves
 * the hero, replays the same particles there and scales it back up. When that tween ends, the
 * phase returns to NONE, onComplete fires and Hero is re-enabled. The phase blocks a new teleport
 * until the cycle finishes.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using LorvaTor.VFX;
using LorvaTor.Injection;
using LorvaTor;

namespace App
{
    public class TeleportAbility : Ability
    {
        [Header("Events")]
        public UnityEvent onStart = new UnityEvent();
        public UnityEvent onComplete = new UnityEvent();

        Vector3 vfxOffset = new Vector3(0, -0.5f, 0);

        public ParticleSystem vfxPrefab;
        public AudioClip vfxSound;
        [HideInInspector]
        public Vector3 destination;
        [HideInInspector]
        public GameObject clone;
        [Inject(false)]
        Sound.GameSound gameSound;
        ParticleSystem vfx;
        [HideInInspector]
        public TeleportAbilityPhase phase = TeleportAbilityPhase.NONE;

        void Start()
        {
            Injector.Inject(this);
        }

        void Update()
        {
            // The end of the particles advances IN to OUT; once the effect ends outside IN, it is
            // destroyed.
            if (vfx != null && !vfx.IsAlive()) {
                if (phase == TeleportAbilityPhase.IN)
                    TeleportOut();
                else
                    Destroy(vfx.gameObject);
            }
        }

        public override bool UseAt(Vector3 to)
        {
            // Refused while a teleport is in progress.
            if (phase != TeleportAbilityPhase.NONE)
                return false;
            destination = to;
            TeleportIn();
            return true;
        }

        void TeleportIn()
        {
            phase = TeleportAbilityPhase.IN;
            // Stops Hero's per-frame targeting and movement from acting during the teleport.
            GetComponent<Hero>().enabled = false;
            ShowClone();
            vfx = Instantiate(vfxPrefab, transform.position + vfxOffset, vfxPrefab.transform.rotation);
            // Shrinks to zero over 0.3 seconds after a one-second delay.
            transform.DOScale(0, 0.30f).SetDelay(1).SetEase(Ease.InBack);
            if (gameSound != null)
                gameSound.Play(vfxSound, gameObject);
            onStart.Invoke();
        }

        void TeleportOut()
        {
            phase = TeleportAbilityPhase.OUT;
            transform.position = destination;
            vfx.transform.position = destination + vfxOffset;
            vfx.Play();
            // Hero is re-enabled only from OnComplete, after the scale-up finishes.
            transform.DOScale(1, 0.30f).SetDelay(1).SetEase(Ease.OutBack).OnStart(OnTeleportOutStart).OnComplete(OnTeleportOutDone);
            if (gameSound != null)
                gameSound.Play(vfxSound, gameObject);
        }

        void OnTeleportOutStart()
        {

        }

        void OnTeleportOutDone()
        {
            phase = TeleportAbilityPhase.NONE;
            onComplete.Invoke();
            GetComponent<Hero>().enabled = true;
        }

        void ShowClone()
        {
            // Any previous clone is destroyed before a new one is made.
            if (clone != null)
                OnCloneHidden();
            // The clone copies this whole GameObject, so its aura component is disabled.
            clone = Instantiate(this.gameObject, destination, transform.rotation);
            HeroAura aura = clone.GetComponent<HeroAura>();
            if (aura != null)
                aura.enabled = false;
            clone.transform.localScale = Vector3.zero;
            clone.transform.DOScale(1, 0.1f).SetEase(Ease.OutQuint);
            Transform shadow = clone.transform.GetChildByName("Shadow");
            if (shadow != null)
                Destroy(shadow.gameObject);
            UnitPreview.CheckIn(clone.transform);
            // Fades the clone in and back out; OnCloneHidden then destroys it.
            clone.GetComponent<MaterialAlpha>().tween.FromTo(0, 0.6f, 0.5f).SetYoyo(false).SetEase(Ease.OutCubic).Then(0, 0.8f).SetEase(Ease.InOutSine).SetDelay(0.8f).OnComplete(OnCloneHidden);
        }

        void OnCloneHidden()
        {
            if (clone == null)
                return;
            Destroy(clone);
            clone = null;
        }

    }
}
