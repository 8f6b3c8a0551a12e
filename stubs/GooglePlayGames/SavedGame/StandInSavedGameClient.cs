// Stand-in for the Google Play Games plug-in's saved-game client (the ISavedGameClient behind
// PlayGamesPlatform.SavedGame): the cloud saves are files in the folder `cloud` under the data
// folder (StandIn.Engine.DataPath): NAME.bytes holds a save's data and NAME.meta its metadata
// (played time, description). Callbacks run at once. Every call needs the player signed in
// (AuthenticationError otherwise). The select screen answers as the player would with room for
// one save: the newest save, or, where the screen offers to create one and there is none, a new
// save (metadata with an empty Filename); with nothing to pick, the player closes it.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using StandIn;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public class StandInSavedGameClient : ISavedGameClient
    {
        /// <summary>The folder the cloud saves are kept in: `cloud` under the data folder.</summary>
        public static string Folder
        {
            get { return Path.Combine(Engine.DataPath, "cloud"); }
        }

        private const string DataExtension = ".bytes";
        private const string MetaExtension = ".meta";

        // Play Games' rule for save names: 1 to 100 of these characters.
        private static readonly Regex ValidName = new Regex(@"^[a-zA-Z0-9\-._~]{1,100}$");

        private readonly PlayGamesPlatform platform;

        internal StandInSavedGameClient(PlayGamesPlatform platform)
        {
            this.platform = platform;
        }

        public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI,
            bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
        {
            if (!platform.IsAuthenticated())
            {
                callback(SelectUIStatus.AuthenticationError, null);
                return;
            }
            string newest = null;
            if (Directory.Exists(Folder))
            {
                newest = new DirectoryInfo(Folder).GetFiles("*" + DataExtension)
                    .OrderByDescending(f => f.LastWriteTimeUtc).ThenBy(f => f.Name, StringComparer.Ordinal)
                    .Select(f => Path.GetFileNameWithoutExtension(f.Name))
                    .FirstOrDefault(n => ValidName.IsMatch(n));
            }
            if (newest != null)
                callback(SelectUIStatus.SavedGameSelected, ReadMetadata(newest, false));
            else if (showCreateSaveUI)
                callback(SelectUIStatus.SavedGameSelected, new Metadata(string.Empty, TimeSpan.Zero, null, false));
            else
                callback(SelectUIStatus.UserClosedUI, null);
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (!platform.IsAuthenticated())
                callback(SavedGameRequestStatus.AuthenticationError, null);
            else if (filename == null || !ValidName.IsMatch(filename))
                callback(SavedGameRequestStatus.BadInputError, null);
            else
                callback(SavedGameRequestStatus.Success, ReadMetadata(filename, true));
        }

        /// <summary>The save's data; an opened save that was never written reads as no bytes.</summary>
        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            var open = metadata as Metadata;
            if (!platform.IsAuthenticated())
                completedCallback(SavedGameRequestStatus.AuthenticationError, null);
            else if (open == null || !open.IsOpen)
                completedCallback(SavedGameRequestStatus.BadInputError, null);
            else
            {
                string path = PathOf(open.Filename, DataExtension);
                completedCallback(SavedGameRequestStatus.Success, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
            }
        }

        /// <summary>Writes the save's data and metadata and closes it; answers the new metadata.</summary>
        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata,
            byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            var open = metadata as Metadata;
            if (!platform.IsAuthenticated())
            {
                callback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            if (open == null || !open.IsOpen || updatedBinaryData == null)
            {
                callback(SavedGameRequestStatus.BadInputError, null);
                return;
            }
            var written = new Metadata(open.Filename,
                updateForMetadata.playedTime ?? open.TotalTimePlayed,
                updateForMetadata.description ?? open.Description, false);
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(PathOf(open.Filename, DataExtension), updatedBinaryData);
            File.WriteAllText(PathOf(open.Filename, MetaExtension), JsonSerializer.Serialize(new MetaFile
            {
                TotalTimePlayedTicks = written.TotalTimePlayed.Ticks,
                Description = written.Description
            }));
            open.IsOpen = false;
            callback(SavedGameRequestStatus.Success, written);
        }

        private static string PathOf(string filename, string extension)
        {
            return Path.Combine(Folder, filename + extension);
        }

        private static Metadata ReadMetadata(string filename, bool open)
        {
            string path = PathOf(filename, MetaExtension);
            MetaFile meta = File.Exists(path) ? JsonSerializer.Deserialize<MetaFile>(File.ReadAllText(path)) : null;
            return meta == null
                ? new Metadata(filename, TimeSpan.Zero, null, open)
                : new Metadata(filename, TimeSpan.FromTicks(meta.TotalTimePlayedTicks), meta.Description, open);
        }

        private class MetaFile
        {
            public long TotalTimePlayedTicks { get; set; }
            public string Description { get; set; }
        }

        private class Metadata : ISavedGameMetadata
        {
            internal Metadata(string filename, TimeSpan totalTimePlayed, string description, bool isOpen)
            {
                Filename = filename;
                TotalTimePlayed = totalTimePlayed;
                Description = description;
                IsOpen = isOpen;
            }

            public string Filename { get; }
            public TimeSpan TotalTimePlayed { get; }
            internal string Description { get; }
            internal bool IsOpen { get; set; }
        }
    }
}
