/*
 * Declares a multiplayer player type that adds nothing to the profile it extends.
 */
namespace GooglePlayGames.BasicApi.Multiplayer
{
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.OurUtils;

    /// <summary>
    /// Represents a Google Play user.
    /// </summary>
    public class Player : PlayGamesUserProfile
    {
        /// <summary>
        /// Internal, so only this assembly can create players, and the three values go straight to
        /// the base profile.
        /// </summary>
        internal Player(string displayName, string playerId, string avatarUrl)
            : base(displayName, playerId, avatarUrl)
        {
        }
    }
}
