// Stand-in for the Google Play Games plugin's saved games: a client that keeps each save's bytes
// per name, in memory and, when EngineHost.DataFolder is set, in <DataFolder>/savedgames/<name>.bin
// so that a save written in one run is read back in the next. Callbacks are answered at once.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public static class SavedGame
    {
        /// <summary>
        /// Only the one strategy used here exists; the plugin's enum has several more.
        /// </summary>
        public enum ConflictResolutionStrategy
        {
            UseLongestPlaytime
        }
    }

    public enum SavedGameRequestStatus
    {
        Success,
        AuthenticationError,
        BadInputError
    }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
    }

    public class SavedGameMetadataUpdate
    {
        public string Description { get; private set; }

        public class Builder
        {
            private readonly SavedGameMetadataUpdate _update = new SavedGameMetadataUpdate();

            public Builder WithUpdatedDescription(string description)
            {
                _update.Description = description;
                return this;
            }

            // Nothing reads the played time back, so it is not kept.
            public Builder WithUpdatedPlayedTime(TimeSpan playedTime)
            {
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return _update;
            }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            SavedGame.ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata,
            byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
    }

    internal class SavedGameMetadata : ISavedGameMetadata
    {
        public string Filename { get; set; }
        public string Description { get; set; }
    }

    internal class LocalSavedGameClient : ISavedGameClient
    {
        private readonly PlayGamesPlatform _platform;
        private readonly Dictionary<string, SavedGameMetadata> _metadata = new Dictionary<string, SavedGameMetadata>();
        private readonly Dictionary<string, byte[]> _data = new Dictionary<string, byte[]>();

        public LocalSavedGameClient(PlayGamesPlatform platform)
        {
            _platform = platform;
        }

        // Only one copy of each save exists here, so there is never a conflict to resolve.
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            SavedGame.ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            var status = Check(filename);
            if (status != SavedGameRequestStatus.Success)
            {
                callback(status, null);
                return;
            }
            if (!_metadata.TryGetValue(filename, out var metadata))
            {
                metadata = new SavedGameMetadata { Filename = filename, Description = "" };
                _metadata[filename] = metadata;
            }
            callback(SavedGameRequestStatus.Success, metadata);
        }

        /// <summary>
        /// Metadata with a known name may be committed again and again here. In the plugin it must
        /// come from an open call, a commit closes it, and each further commit needs a new open.
        /// </summary>
        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata,
            byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            var status = updatedBinaryData == null ? SavedGameRequestStatus.BadInputError : Check(metadata?.Filename);
            if (status != SavedGameRequestStatus.Success)
            {
                callback(status, metadata);
                return;
            }
            var kept = _metadata[metadata.Filename];
            if (updateForMetadata?.Description != null)
            {
                kept.Description = updateForMetadata.Description;
            }
            _data[kept.Filename] = (byte[])updatedBinaryData.Clone();
            var path = FilePath(kept.Filename);
            if (path != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, updatedBinaryData);
            }
            _platform.Log($"saved game '{kept.Filename}' committed: {updatedBinaryData.Length} bytes, {kept.Description}");
            callback(SavedGameRequestStatus.Success, kept);
        }

        // A save never committed reads back as no bytes.
        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            var status = Check(metadata?.Filename);
            if (status != SavedGameRequestStatus.Success)
            {
                completedCallback(status, null);
                return;
            }
            var path = FilePath(metadata.Filename);
            byte[] bytes;
            if (path != null)
            {
                bytes = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
            }
            else
            {
                bytes = _data.TryGetValue(metadata.Filename, out var kept) ? (byte[])kept.Clone() : new byte[0];
            }
            _platform.Log($"saved game '{metadata.Filename}' read: {bytes.Length} bytes");
            completedCallback(SavedGameRequestStatus.Success, bytes);
        }

        /// <summary>
        /// Accepts any non-empty name. The plugin also turns away names longer than 100 characters
        /// or with characters other than letters, digits and -._~.
        /// </summary>
        private SavedGameRequestStatus Check(string filename)
        {
            if (!_platform.IsAuthenticated())
            {
                return SavedGameRequestStatus.AuthenticationError;
            }
            if (!_platform.SavedGamesEnabled || string.IsNullOrEmpty(filename))
            {
                return SavedGameRequestStatus.BadInputError;
            }
            return SavedGameRequestStatus.Success;
        }

        private static string FilePath(string filename)
        {
            return EngineHost.DataFolder == null ? null
                : Path.Combine(EngineHost.DataFolder, "savedgames", filename + ".bin");
        }
    }
}
