/*
 * Settings toggle for social sign-in that shows Google Play branding on Android and Game Center
 * everywhere else. Start sets the slider from GameSocial's stored flag, then listens for changes.
 * Switching on subscribes for a single sign-in result, asks the save controller to verify saves if
 * that sign-in succeeds, and then unsubscribes.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using I2.Loc;
using UnityEngine.UI;
using LorvaTor.Injection;
using App;

public class GameSocialControls : MonoBehaviour
{
    [Header("Component")]
    public ToggleSlider toggle;
    public Localize text;
    public Image icon;

    [Header("Content")]
    public Sprite gameCenterIcon;
    public Sprite googlePlayIcon;

    [Inject(false)]
    GameSocial gameSocial;
    [Inject(false)]
    SaveController saveController;

    void Awake()
    {
        // Done in Awake because it uses only serialized references, not injected ones.
        SetText();        
    }
    
    void Start()
    {
        Injector.Inject(this);

        float val = 0f;
        if(gameSocial.activated)
            val = 1f;
        // The value is set before the listener is added, so initializing the slider does not
        // trigger Activate.
        toggle.slider.value = val;
        toggle.onValueChanged.AddListener(OnValueChanged);
    }

    void SetText()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            icon.sprite = googlePlayIcon;
            text.SetTerm("settings_googlePlay");
        }
        else
        {
            icon.sprite = gameCenterIcon;
            text.SetTerm("settings_gameCenter");
        }
    }

    public void OnValueChanged(float value)
    {
        bool activate = value > 0 ? true : false;

        if(activate)
        {
            // The listener is added before Activate so the result of any sign-in that Activate
            // starts is heard.
            gameSocial.onSignInResult.AddListener(OnSignInResult);
        }

        gameSocial.Activate(activate);
    }

    public void OnSignInResult(bool success)
    {
        if(success)
        {
            // Local VS Online synchronisation
            saveController.VerifySave();
        }
        // Removed after any result, success or not, so each switch-on listens for exactly one
        // result.
        gameSocial.onSignInResult.RemoveListener(OnSignInResult);
    }
}
