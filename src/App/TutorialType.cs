using System;
using System.Collections.Generic;
using UnityEngine;

namespace App
{
	/// <summary>
	/// One tutorial: its name is the TutorialState class that runs it, its id is what the save keeps.
	/// </summary>
	public class TutorialType : ScriptableObject
	{
		public string id;
		public List<TutorialStep> steps = new List<TutorialStep>();

		[NonSerialized]
		public bool isComplete;

		public void Reset()
		{
			isComplete = false;
		}
	}
}
