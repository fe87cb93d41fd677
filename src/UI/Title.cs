/*
 * Drives the title scene. It starts the music, shows a synchronizing label, and runs a coroutine
 * that may check a remote version number and then waits for saves to load. Play clicks are ignored
 * until that coroutine sets initialized. Play then shows the intro story once and sends the player
 * either to the tutorial level in gameplay or to the hub, depending on tutorial progress.
 */
using System.Collections;
using App;
using I2.Loc;
using LorvaTor;
using LorvaTor.Injection;
using Sound;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace UI
{    
    public class Title : SceneController
    {
        public const string SCENE = "Title";

        [Header("Audio")]
        public AudioClip music;
        [Header("Level tutorial")]
        public TutorialType trainingTutorial;
        public Level trainingTutorialLevel;

        public Localize text;

        [Inject(false)]
        GameSound gameSound;
        [Inject(false)]
        GameData gameData;
        [Inject(false)]
        SaveController saveController;

        /// <summary>
        /// Set only at the end of Initialize, and it gates OnPlayClicked.
        /// </summary>
        bool initialized;

        protected override void Start()
        {
            
            base.Start();

            if (gameSound != null && music != null)
            {
                gameSound.PlayMusic(music, gameSound.musicClipsVolume);
            }

            // This label stays until Initialize finishes, and its final step swaps in the play
            // label.
            text.SetTerm("save_synchronizing");
           
            StartCoroutine(Initialize());
        }

        IEnumerator Initialize()
        {
            yield return new WaitForEndOfFrame();

            //Check internet
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {

                var www = UnityWebRequest.Get("http://www.lorvator.com/candydefense/version.php?platform=" + Application.platform);
                yield return www.Send();
                
                if (www.isError)
                {
                    Debug.Log(www.error);
                }
                else
                {
                    // The server reply is expected to be a plain integer. If parsing fails,
                    // lastVersion stays 0 and no prompt appears.
                    int.TryParse(www.downloadHandler.text, out var lastVersion);

                    var versionString = Application.version.Split('.');
                    // Packs major and minor as major*100+minor, so version 1.5 becomes 105 before
                    // it is compared with the server value.
                    var version = (int.Parse(versionString[0]) * 100) + (int.Parse(versionString[1]));

                    if (version < lastVersion)
                    {

                        InformationPopup.Show(scenes,
                            (popup) =>
                            {
                                //Go to store
                                Application.OpenURL ("market://details?id=" + Application.bundleIdentifier);
                            },
                            (popup) =>
                            {
                                popup.title.SetTerm("version_check_title");
                                popup.description.SetTerm("version_check_description");
                                popup.ok.GetComponent<Text>().text = Localization.Localize("version_check_button");
                                // Neither the OK button nor an overlay click hides this popup, so
                                // it stays up after the store opens.
                                popup.hideOnOk = false;
                                popup.overlayClickHides = false;
                            }
                        );

                    }
                }
            }
           
            // Runs whatever the network outcome was, so a failed request does not block play.
            yield return new WaitUntil(() => saveController.initialized);

            initialized = true;
            text.SetTerm("title_play");
        }

        public void OnPlayClicked()
        {
            if (!initialized)
            {
                return;
            }
           
			// The intro flag is set only inside the story callback, just before Play, so the story
			// plays on each click until that callback has run.
			if (!gameData.introWatched)
			{
				StoryPlayer.Show(scenes, StoryType.INTRO,
					new UnityAction(
						delegate
						{
							gameData.introWatched = true;
							Play();
						}
					)
				);
			}
			else
			{
				Play();
			}
        }

        void Play()
        {
            // An incomplete training tutorial sends the player to gameplay with the tutorial level
            // stored in the shared game data. Otherwise the player goes to the hub.
            if (!trainingTutorial.isComplete)
            {
                gameData.level = trainingTutorialLevel;

                //Go to gameplay
                scenes.Change("Gameplay", null, "Loading");
            }
            else
            {
                //Go to map
                scenes.Change("Hub", null, "Loading");
            }
        }

        public void ShowSettings()
        {
            scenes.Push("Settings");
        }

        public override void Escape()
        {
            // Escape on the title screen quits the application rather than navigating back.
            Application.Quit();
        }

    }
}
