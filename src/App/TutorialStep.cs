using System;

namespace App
{
	/// <summary>
	/// A step runs the state's Step_<id> method and shows the dialog Tutorial/tuto_<id>
	/// (Tutorial/tuto_<id>_<n> for each of several messages).
	/// </summary>
	[Serializable]
	public class TutorialStep
	{
		public enum StepType
		{
			auto,
			dialog
		}

		public string id;
		public StepType type;
		public bool showDialog = true;
		public int messages = 1;
	}
}
