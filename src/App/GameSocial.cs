/*
 * Wraps sign-in to the active Unity social platform and keeps a PlayerPrefs flag for whether the
 * player wants it on. Start signs in automatically after a short delay when the flag is set.
 * SignIn raises onSignIn before authenticating, then reports the outcome through onSignInResult.
 * SignOut only raises onSignOut, and the listeners act on it.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using OnePF;
using UnityEngine.Events;

namespace App
{
    public class GameSocialSignInResult : UnityEvent<bool>
    {}

    public class GameSocial : MonoBehaviour
    {
        public GameSocialSignInResult onSignInResult = new GameSocialSignInResult();
        public UnityEvent onSignOut = new UnityEvent();
        public UnityEvent onSignIn = new UnityEvent();
        public const string STORAGE_KEY = "GameSocial";

        public bool isAuthenticated {
            get {
                return Social.Active.localUser != null && Social.Active.localUser.authenticated;
            }
        }

        public bool activated
        {
            get
            {
                // Defaults to 1, so social sign-in is on until the player turns it off.
                return PlayerPrefs.GetInt("GameSocialActivated", 1) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("GameSocialActivated", value ? 1 : 0);
                // Saved immediately so the choice survives a restart.
                PlayerPrefs.Save();
            }
        }

        void Start()
        {
            if(activated)
            {
                // The 0.1 s delay lets other components' Start methods subscribe to onSignIn and
                // onSignInResult before the first sign-in.
                UI.Animations.DelayCallTo(()=> {
                    SignIn();
                }, 0.1f, this.transform);
            }
        }

        public void SignIn()
        {
            // Invoked before Authenticate so listeners such as PlayServices can set up the active
            // platform first.
            onSignIn.Invoke();
            Social.Active.localUser.Authenticate(ProcessAuthentication);
        }

        public void SignOut()
        {
            onSignOut.Invoke();
        }

        void ProcessAuthentication(bool success)
        {
            if(success)
            {
                onSignInResult.Invoke(true);
            }
            else
            {
                onSignInResult.Invoke(false);
            }
        }

        public void Activate(bool activate)
        {
            // The flag is stored before the state check, so the preference changes even when no
            // sign-in or sign-out is needed.
            activated = activate;

            if(isAuthenticated && !activate)
            {
                SignOut();
            }
            else if(!isAuthenticated && activate)
            {
                SignIn();
            }
            // else nothing. Already in desired state
        }
    }
}
