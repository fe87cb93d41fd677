/*
 * Save provider backed by Google Play Games saved games, available only on Android. Init
 * subscribes to GameSocial's sign-in and sign-out. If social is activated and already
 * authenticated, it takes the saved-game client and reports ready. Later sign-in results set
 * readiness and the client, and sign-out clears both. Reads and writes first open the named
 * snapshot from the network, then read or commit its data, returning to the game thread at each
 * callback before touching callbacks or Unity state.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;
using System;
using LorvaTor;
using LorvaTor.Injection;

namespace App
{
    public class SaveProviderGoogleCloud : SaveProvider
    {
        [Inject(false)]
        GameSocial social;

        /// <summary>
        /// Stays null until a sign-in, and ReadSave and WriteSave dereference it, so they depend on
        /// initialization having succeeded.
        /// </summary>
        ISavedGameClient client = null;

        public SaveProviderGoogleCloud()
        {}

        public override bool IsAvailable()
        {
            return Application.platform == RuntimePlatform.Android;
        }

        public override void Init()
        {
            Injector.Inject(this);

            social.onSignInResult.AddListener(OnSocialSignIn);
            social.onSignOut.AddListener(OnSocialSignOut);
            // When social is activated but not yet authenticated, nothing is reported here and
            // readiness waits for OnSocialSignIn.
            if(social.activated)
            {
                if(social.isAuthenticated)
                {
                    client = PlayGamesPlatform.Instance.SavedGame;
                    InitializationComplete(true);
                }
            }
            else
            {
                InitializationComplete(false);
            }
        }

        void OnSocialSignIn(bool success)
        {
            InitializationComplete(success);
            client = PlayGamesPlatform.Instance.SavedGame;
        }

        void OnSocialSignOut()
        {
            InitializationComplete(false);
            client = null;
        }

        void OpenSavedGame(string filename, System.Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            // DataSource.ReadNetworkOnly asks the server rather than a local cache, and the
            // library settles conflicts with ConflictResolutionStrategy.UseUnmerged.
            client.OpenWithAutomaticConflictResolution(filename, DataSource.ReadNetworkOnly, ConflictResolutionStrategy.UseUnmerged, callback);
        }

        public override void ReadSave(string key, System.Action<SaveProvider,byte[]> onRead)
        {
            OpenSavedGame(key, (openStatus, savedGameMetadata)=>
            {
                // Play Games callbacks can arrive off the main thread; RunOnGameThread moves the
                // work onto Unity's main thread, where onRead and logging can use Unity APIs.
                PlayGamesHelperObject.RunOnGameThread(()=>
                {
                    // Either failure gives onRead null, the same result as an absent save in the
                    // file providers.
                    if(openStatus != SavedGameRequestStatus.Success || savedGameMetadata == null)
                    {
                        Debug.LogError("Google Cloud Read : Can't open save "+openStatus);
                        onRead(this, null);
                        return;
                    }

                    client.ReadBinaryData(savedGameMetadata, (binaryStatus, bytes)=>
                    {
                        PlayGamesHelperObject.RunOnGameThread(()=>
                        {
                            if(binaryStatus != SavedGameRequestStatus.Success)
                            {
                                Debug.LogError("Google Cloud Read : Can't read binary data "+binaryStatus);
                                onRead(this, null);
                                return;
                            }

                            onRead(this, bytes);
                        });
                    });
                });
            });
        }

        public override void WriteSave(string key, byte[] bytes, System.Action<SaveProvider> onWrite = null)
        {
            OpenSavedGame(key, (openStatus, savedGameMetadata)=>
            {
                PlayGamesHelperObject.RunOnGameThread(()=>
                {
                    if(openStatus != SavedGameRequestStatus.Success || savedGameMetadata == null)
                    {
                        Debug.LogError("Google Cloud Write : Can't open save "+openStatus);
                        // A failed open only logs, and onWrite is never called, so a caller
                        // waiting on it hears nothing.
                        return;
                    }

                    // An empty metadata update is committed, so only the snapshot's bytes change.
                    var builder = new SavedGameMetadataUpdate.Builder();

                    client.CommitUpdate(savedGameMetadata, builder.Build(), bytes, (commitStatus, metadata)=>
                    {
                        PlayGamesHelperObject.RunOnGameThread(()=>
                        {
                            if(commitStatus != SavedGameRequestStatus.Success)
                            {
                                Debug.LogError("Google Cloud Write : Can't commit "+commitStatus);
                                return;
                            }

                            // onWrite runs only after the commit succeeded.
                            if(onWrite != null)
                                onWrite(this);
                        });
                    });
                });
            });
        }
    }
}
