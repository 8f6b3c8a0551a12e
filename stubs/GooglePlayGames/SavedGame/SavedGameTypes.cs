// Stand-in for GooglePlayGames.BasicApi.SavedGame's ISavedGameClient, ISavedGameMetadata,
// SavedGameMetadataUpdate (+ Builder), SavedGameRequestStatus, SelectUIStatus,
// ConflictResolutionStrategy and GooglePlayGames.BasicApi.DataSource (Google Play Games plug-in):
// the saved-game (cloud save) API the game calls. StandInSavedGameClient serves it from files.
using System;

namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        ReadCacheOrNetwork
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus
    {
        Success = 1,
        /// <summary>The player is not signed in.</summary>
        AuthenticationError = -3,
        /// <summary>A bad file name, or metadata that is not open.</summary>
        BadInputError = -4
    }

    public enum SelectUIStatus
    {
        SavedGameSelected = 1,
        /// <summary>The player closed the screen without picking (nothing there to load).</summary>
        UserClosedUI = 2,
        /// <summary>The player is not signed in.</summary>
        AuthenticationError = -3
    }

    /// <summary>There is one copy of each save here, so there is never a conflict to resolve.</summary>
    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime
    }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
        TimeSpan TotalTimePlayed { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        internal TimeSpan? playedTime;
        internal string description;

        public struct Builder
        {
            private TimeSpan? playedTime;
            private string description;

            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
            {
                playedTime = newPlayedTime;
                return this;
            }

            public Builder WithUpdatedDescription(string description)
            {
                this.description = description;
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate { playedTime = playedTime, description = description };
            }
        }
    }

    public interface ISavedGameClient
    {
        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI,
            bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);

        void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata,
            byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }
}
