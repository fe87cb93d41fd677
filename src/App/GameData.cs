/*
 * Holds the session's chosen level, difficulty and result. It persists a small SaveState under the
 * "gameData" key. Load reads that state, or creates and saves a default one, and then signals
 * LoadComplete.
 */
using System;
using UnityEngine;
using LorvaTor;

namespace App
{
    public class GameData : BaseManager
    {
        [Serializable]
        public class SaveState
        {
            public bool introWatched;
        }
        
        public const string STORAGE_KEY = "gameData";
        public Level level;
        public Level.Difficulty difficulty;
        public Level.Difficulty lastDifficulty;
        public GameResult result = new GameResult();
        SaveState state;

        /// <summary>
        /// Setting the property saves at once. The property needs Load to have filled state first.
        /// </summary>
        public bool introWatched { get { return state.introWatched; } set { state.introWatched = value; Save(); } }
        
        private void Awake()
        {
            // Gives the base manager the same key that Load and Save use.
            storageKey = STORAGE_KEY;
        }

        protected override void Load()
        {
            state = storage.Get<SaveState>(STORAGE_KEY);
            if(state == null) {
                state = new SaveState();
                Save();
            }

            LoadComplete();
        }

        public override void Save()
        {
            storage.Set(STORAGE_KEY, state);
        }
    }
}
