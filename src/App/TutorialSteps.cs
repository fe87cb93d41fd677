using System;

namespace App
{
	/// <summary>
	/// Walks the steps of a tutorial type: each step is announced through onStep, and onComplete
	/// follows the last one.
	/// </summary>
	public class TutorialSteps
	{
		public Action<TutorialStep> onStep;
		public Action onComplete;

		public TutorialStep currentStep;

		protected TutorialType type;
		protected int index = -1;

		public TutorialSteps(TutorialType type)
		{
			this.type = type;
		}

		public void Start()
		{
			Reset();
			Next();
		}

		public void Next()
		{
			if (index >= type.steps.Count) return;

			index++;
			if (index < type.steps.Count)
			{
				currentStep = type.steps[index];
				if (onStep != null) onStep(currentStep);
			}
			else if (onComplete != null)
			{
				onComplete();
			}
		}

		public void Reset()
		{
			index = -1;
			currentStep = null;
		}
	}
}
