/*
 * Makes Google Play Games Unity's active social platform whenever GameSocial starts a sign-in, and
 * signs out of it when GameSocial signs out.
 */
using UnityEngine;
using LorvaTor.Injection;
using GooglePlayGames;
using LorvaTor;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using UnityEngine.Events;

namespace App
{
    public class PlayServices : MonoBehaviour
    {
        public bool debugMode = false;

        [Inject(false)]
        GameSocial social;

        void Start()
        {
            Injector.Inject(this);

            social.onSignIn.AddListener(OnSignIn);
            social.onSignOut.AddListener(OnSignOut);
        }

        void OnSignIn()
        {
            PlayGamesPlatform.DebugLogEnabled = debugMode;

            // Runs on every sign-in attempt, just before GameSocial authenticates. Saved games are
            // enabled here, and the Google cloud save provider's
            // PlayGamesPlatform.Instance.SavedGame client relies on them.
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .EnableSavedGames()
            .Build();

            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.Activate();
        }

        public void OnSignOut()
        {
            PlayGamesPlatform.Instance.SignOut();
        }

    }

}
