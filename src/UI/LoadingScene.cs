using DG.Tweening;
using LorvaTor;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// The controller of the preloader scene "Loading". Scenes hands it the promise of the scene
	/// being loaded behind it (Init); it shows that scene's progress and goes away once the scene has
	/// loaded and, when the scene's controller has operations to run first, once they are complete.
	/// Its objects are kept through the load (Scenes marks them DontDestroyOnLoad), so it destroys
	/// itself when hidden.
	/// </summary>
	public class LoadingScene : BaseScene, Scenes.IPreloader
	{
		public const string SCENE = "Loading";

		[Header("Loading")]
		public CanvasGroup group;
		public Slider progressBar;
		public Text progressText;
		public float fadeTime = 0.3f;

		[ReadOnly]
		public string target;
		[ReadOnly]
		public float progress;

		private SceneController targetController;

		protected override void Awake()
		{
			base.Awake();
			visibility.SetTransitions(ShowTransition, HideTransition);
			SetProgress(0);
		}

		public void Init(ScenePromise promise)
		{
			target = promise.sceneName;
			promise.onProgress += SetProgress;
			promise.onComplete += OnTargetLoaded;
		}

		void SetProgress(float progress)
		{
			this.progress = progress;

			if (progressBar != null)
				progressBar.value = progress;

			if (progressText != null)
				progressText.text = Mathf.RoundToInt(progress * 100) + "%";
		}

		void OnTargetLoaded(SceneResult result)
		{
			SetProgress(1);
			targetController = result.controller;

			if (targetController != null && targetController.hasOperations)
				targetController.onOperationsComplete.AddListener(OnOperationsComplete);
			else
				visibility.Hide();
		}

		void OnOperationsComplete()
		{
			targetController.onOperationsComplete.RemoveListener(OnOperationsComplete);
			visibility.Hide();
		}

		void ShowTransition(System.Action onComplete)
		{
			if (group == null)
			{
				onComplete();
				return;
			}

			group.alpha = 0;
			group.DOFade(1, fadeTime).SetUpdate(true).OnComplete(() => onComplete());
		}

		void HideTransition(System.Action onComplete)
		{
			if (group == null)
			{
				onComplete();
				return;
			}

			group.DOFade(0, fadeTime).SetUpdate(true).OnComplete(() => onComplete());
		}

		/// <summary>
		/// After a single load the Loading scene itself is already gone; only its entry among the
		/// loaded scenes is left to drop.
		/// </summary>
		protected override void OnHideComplete()
		{
			if (scenes.HasInstance(sceneName))
			{
				base.OnHideComplete();
			}
			else
			{
				SceneResult loaded = scenes.GetLoadedSceneByName(sceneName);
				if (loaded != null)
					scenes.loadedScenes.Remove(loaded);
			}

			Destroy(gameObject);
		}
	}
}
