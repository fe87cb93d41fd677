/*
 * A Reward subtype that adds no members of its own.
 */
namespace LorvaTor.Achievements
{
	public class RewardGroup : Reward
	{
	}
}
