/*
 * Declares how blueprint, collection and daily-reward textures are fetched and kept: most getters
 * hand back an AsyncResult filled later, one gives an IObservable instead, and the rest store a
 * texture under a name, clear what is stored, or read and write a cache version.
 */
using System;
using Game.Utils;
using UnityEngine;

namespace Game.Blueprints
{
    public interface IBlueprintsManager
    {
        AsyncResult<Texture2D> GetBlueprintTexture(string blueprintId, int blueprintVersion);
        AsyncResult<Texture2D> GetBlueprintThumbnail(string blueprintId, int blueprintVersion, string thumbnailUrl);
        AsyncResult<Texture2D> GetCollectionThumbnail(string collectionId, string thumbnailUrl);
        void DownloadCompletedCollectionThumbnail(string collectionId, string thumbnailUrl);
        IObservable<Texture2D> GetCompletedCollectionTexture(string id);
        AsyncResult<Texture2D> DownloadDailyRewardThumbnail(string blueprintId, string thumbnailUrl);
        void StoreTextureInBaseFolder(string name, Texture2D texture);
        void ClearStore();
        void ClearStoredTextures();
        void UpdateCacheVersionFile();
        bool NeedTextureCacheUpdate();
    }
}
