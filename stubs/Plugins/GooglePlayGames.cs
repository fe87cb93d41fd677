// Stand-in for the Google Play Games plug-in (GooglePlayGames.*), a sign-in and cloud service not reached from
// this machine. Sign-in itself goes through UnityEngine.Social (its stand-in signs in one local player), so
// Activate leaves Social.Active as it is. Saved games are files under Application.persistentDataPath/SavedGames;
// the client answers at once, and RunOnGameThread runs its action on the next frame.
using System;
using System.IO;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using StandInPlugins;
using UnityEngine;

namespace GooglePlayGames
{
    /// <summary>A player's profile; the game reads nothing of it.</summary>
    public class PlayGamesUserProfile
    {
        protected PlayGamesUserProfile(string displayName, string playerId, string avatarUrl) { }
    }

    public class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;

        PlayGamesPlatform(PlayGamesClientConfiguration configuration) => SavedGame = new SavedGameFiles();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform(new PlayGamesClientConfiguration()));

        public ISavedGameClient SavedGame { get; }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance == null) instance = new PlayGamesPlatform(configuration);
        }

        public static PlayGamesPlatform Activate() => Instance;

        // Signs the player out of the sign-in that Social's stand-in holds, as the plug-in signs its local user out.
        public void SignOut()
        {
            if (Social.localUser is UnityEngine.SocialPlatforms.Impl.LocalUser user) user.m_Authenticated = false;
            if (DebugLogEnabled) Debug.Log("Google Play Games: signed out");
        }
    }

    class SavedGameFiles : ISavedGameClient
    {
        class Metadata : ISavedGameMetadata
        {
            public string Filename { get; set; }
            public bool IsOpen => true;
        }

        static string PathOf(ISavedGameMetadata game) =>
            Path.Combine(Application.persistentDataPath, "SavedGames", game.Filename);

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
                                                        Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback) =>
            completedCallback(SavedGameRequestStatus.Success, new Metadata { Filename = filename });

        /// <summary>The game's bytes; none for a game never written.</summary>
        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            var path = PathOf(metadata);
            completedCallback(SavedGameRequestStatus.Success, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
                                 Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
        {
            var path = PathOf(metadata);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, updatedBinaryData);
            completedCallback(SavedGameRequestStatus.Success, metadata);
        }
    }
}

namespace GooglePlayGames.OurUtils
{
    public static class PlayGamesHelperObject
    {
        public static void RunOnGameThread(Action action) => Later.Run(0, action);
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }

    /// <summary>The client's settings; here saved games are always on.</summary>
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder EnableSavedGames() => this;

            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus { Success = 1, TimeoutError = -1, InternalError = -2, AuthenticationError = -3, BadInputError = -4 }

    public enum ConflictResolutionStrategy { UseLongestPlaytime, UseOriginal, UseUnmerged }

    public interface ISavedGameMetadata
    {
        bool IsOpen { get; }
        string Filename { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        public class Builder
        {
            public SavedGameMetadataUpdate Build() => new SavedGameMetadataUpdate();
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
                                                 Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);

        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
                          Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
    }
}
