/*
 * Empty PropertyAttribute used as a marker on fields such as isLoaded, isVisible and the step
 * states.
 */
using UnityEngine;

namespace LorvaTor
{
	public class ReadOnlyAttribute : PropertyAttribute
	{

	}
}
