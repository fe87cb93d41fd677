/*
 * Two story kinds: one for the intro, one for the outro.
 */
namespace UI
{
	public enum StoryType
	{
		INTRO,
		OUTRO
	}
}
