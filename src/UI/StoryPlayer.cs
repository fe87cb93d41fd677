/*
 * Runs the story scene that wraps an intro or outro MoviePlayer. Show pushes the scene and picks
 * the movie, and SetMovie shows the scene. The show transition silences the music and fades the
 * background in, after which the movie plays. When the movie finishes hiding, onMovieHiding fires
 * and the scene hides, restoring the music volume and fading the background out before
 * onHideComplete.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LorvaTor;
using DG.Tweening;
using LorvaTor.Injection;

namespace UI
{
	public class StoryPlayer : LorvaTor.SceneController
	{
		public static string SCENE = "Story";

		public static void Show(Scenes scenes, StoryType type = StoryType.INTRO, UnityAction onHide = null)
		{
			scenes.Push(SCENE, result => {
				var player = result.controller as StoryPlayer;
				// Runs once the pushed scene is loaded. onHide is attached to onMovieHiding, so it
				// fires as the movie ends, before the scene's own fade-out.
				player.SetMovie(type == StoryType.INTRO ? player.intro : player.outro);

				if (onHide != null)
				{
					player.onMovieHiding.AddListener(onHide);
				}
			});
		}

		[Header("Debugging")]
		public bool test = false;
		public MoviePlayer testMovie;

		[Header("Layout")]
		public Image background;

		[Header("Movies")]
		public MoviePlayer intro;
		public MoviePlayer outro;

		[ReadOnly]
		private MoviePlayer currentMovie = null;

		private float originalMusicVolume;

		[Inject(false)]
		private Sound.GameSound gameSound;

		public UnityEvent onMovieHiding = new UnityEvent();
		public UnityEvent onHideComplete = new UnityEvent();

		protected override void Awake()
		{
			base.Awake();

			currentMovie = null;

			// The scene stays hidden until SetMovie supplies a movie.
			visibility.showOnStart = false;

			visibility.SetTransitions(ShowTransition, HideTransition);

			visibility.onShow += OnShow;
			visibility.onShowComplete += OnShowComplete;

			// Alpha 0 makes the background start transparent for the fade in ShowTransition.
			background.color = new Color(255, 255, 255, 0);
		}

		public void SetMovie(MoviePlayer movie)
		{
			// Without a movie or its animator, the scene is never shown.
			if (movie == null || movie.animator == null)
			{
				return;
			}

			currentMovie = movie;

			visibility.Show();
		}
		
		private void StartMovie()
		{
			currentMovie.Play();

			currentMovie.onHideComplete.AddListener(OnMovieComplete);			
		}

		private void HideCurrentMovie()
		{
			if (currentMovie != null)
			{
				currentMovie.Hide();
			}
		}

		private void OnMovieComplete()
		{
			onMovieHiding.Invoke();
			visibility.Hide();
		}

		protected virtual void ShowTransition(System.Action onComplete)
		{
			float time = 0.7f;

			// Recorded before the fade to zero so that HideTransition can tween the music back to
			// it.
			originalMusicVolume = gameSound.musicSource.volume;
			DOTween.To(() => gameSound.musicSource.volume, x => gameSound.musicSource.volume = x, 0, time).SetUpdate(true);

			background.gameObject.SetActive(true);
			background.DOFade(1, time).OnComplete(() => {
				onComplete();
			});
		}

		protected virtual void OnShow()
		{}

		protected virtual void OnShowComplete()
		{
			if (currentMovie != null)
			{
				StartMovie();
			}
		}

		protected virtual void HideTransition(System.Action onComplete)
		{
			float time = 0.7f;

			DOTween.To(() => gameSound.musicSource.volume, x => gameSound.musicSource.volume = x, originalMusicVolume, time).SetUpdate(true);

			background.DOKill();
			background.DOFade(0, 0.7f).OnComplete(() => {
				onComplete();
			});
		}

		protected override void OnHideComplete()
		{
			onHideComplete.Invoke();

			base.OnHideComplete();
		}
	}
}
