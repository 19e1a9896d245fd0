/*
 * Keeps a disk cache of blueprint definitions and their textures under a "cache" folder in Unity's
 * persistent data path, with StoredBlueprints and StoredTextures as a faster in-memory layer in
 * front of it. Every definition request first drops a cached copy whose stored version is older
 * than the requested one, then answers from memory or disk, and only otherwise asks the commands
 * manager and writes the reply back to disk. Texture requests look for a stored PNG first and fall
 * back to a coroutine that downloads an image or renders the model, then saves the PNG. Callers
 * get an AsyncResult back at once that is filled later, and file work runs through UniRx
 * Observable.Start. The folder path fields are null until Initialize has run
 * CreateFolderDirectories.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.GameData;
using System;
using System.Linq;
using Game.Utils;
using System.Collections;
using UniRx;
using Game.UI;
using System.IO;
using Garvotor.Utils;

namespace Game.Blueprints
{
    public class BlueprintsManager : MonoBehaviourSingleton<BlueprintsManager>, IBlueprintsManager
    {
        /// <summary>
        /// Folder names created under the cache root; each kind of thumbnail is stored in its own
        /// subfolder.
        /// </summary>
        private const string STAGE_THUMBNAILS_FOLDER_NAME = "stage-thumbnails";
        private const string COLLECTION_THUMBNAILS_FOLDER_NAME = "collection-thumbnails";
		private const string DAILYREWARD_THUMBNAILS_FOLDER_NAME = "daily-reward-thumbnails";
        /// <summary>
        /// File in the cache root holding the application version that last marked the cache as
        /// current.
        /// </summary>
        private const string CLIENT_CACHE_FILE = "client_cache.version";
        /// <summary>
        /// Lowest cache version that NeedTextureCacheUpdate accepts without asking for an update.
        /// </summary>
        private const string MIN_CACHE_VERSION = "2.0.1";


        /// <summary>
        /// Cache root: holds each blueprint's .json and .version files plus the PNGs written by
        /// GetBlueprintTexture and StoreTextureInBaseFolder.
        /// </summary>
        private string baseFolderPath;
        private string thumbnailsFolderPath;
        private string collectionsFolderPath;
		private string dailyRewardFolderPath;

        #region MonoBehaviour

        protected override void Initialize()
		{
            CreateFolderDirectories();
        }

        private void CreateFolderDirectories()
        {
            // The root path must be assigned before CreateFolder runs, because CreateFolder builds
            // each subfolder path from it; CreateDirectory does nothing when the folder already
            // exists.
            baseFolderPath = Path.Combine(Application.persistentDataPath, "cache");
            Directory.CreateDirectory(baseFolderPath);
            thumbnailsFolderPath = CreateFolder(STAGE_THUMBNAILS_FOLDER_NAME);
            collectionsFolderPath = CreateFolder(COLLECTION_THUMBNAILS_FOLDER_NAME);
            dailyRewardFolderPath = CreateFolder(DAILYREWARD_THUMBNAILS_FOLDER_NAME);
        }

        private string CreateFolder(string folderName)
        {
            string folder = Path.Combine(baseFolderPath, folderName);
            Directory.CreateDirectory(folder);
            return folder;
        }

        #endregion

        #region IBlueprintsManager Implementation

        /// <summary>
        /// Shared blueprints and personal blueprints (next method) differ only in which server
        /// command fetches them on a cache miss.
        /// </summary>
        public AsyncResult<BlueprintDefinition> GetBlueprintDefinition(string blueprintId, int blueprintVersion)
        {
            return GetBlueprintDefinition(blueprintId, blueprintVersion, GetBlueprintCommandFor(blueprintId));
        }

        public AsyncResult<BlueprintDefinition> GetPersonalBlueprintDefinition(string blueprintId, int blueprintVersion)
        {
            return GetBlueprintDefinition(blueprintId, blueprintVersion, GetPersonalBlueprintCommandFor(blueprintId));
        }

        /// <summary>
        /// DeleteOldVersion runs first and blocks, so a stale file is gone before the existence
        /// check; e.g. stored version 3 and requested 4 deletes the .json and falls through to the
        /// server. A cache hit returns an already-filled result; a miss returns an empty one that
        /// OnBlueprintReceived fills later.
        /// </summary>
        private AsyncResult<BlueprintDefinition> GetBlueprintDefinition(string blueprintId, int blueprintVersion,
            Action<AsyncResult<BlueprintDefinition>> getBlueprintCommand)
        {
            DeleteOldVersion(blueprintId, blueprintVersion);
            if (HasStoredDefinitionExist(blueprintId)) {
                return new AsyncResult<BlueprintDefinition>(ReadStoredBlueprintDefinition(blueprintId));
            }

            AsyncResult<BlueprintDefinition> result = new AsyncResult<BlueprintDefinition>();
            getBlueprintCommand(result);
            return result;
        }

        /// <summary>
        /// The returned delegate holds off the server call until the caller has an AsyncResult for
        /// the callback to fill.
        /// </summary>
        private Action<AsyncResult<BlueprintDefinition>> GetBlueprintCommandFor(string blueprintId)
        {
            return (asyncResult) => {
                Utils.GameInstances.commandsManager.GetBlueprint(
                    blueprintId,
                    blueprint => OnBlueprintReceived(blueprint, asyncResult)
                );
            };
        }

        private Action<AsyncResult<BlueprintDefinition>> GetPersonalBlueprintCommandFor(string blueprintId)
        {
            return (asyncResult) => {
                Utils.GameInstances.commandsManager.GetPersonalBlueprint(
                    blueprintId,
                    blueprint => OnBlueprintReceived(blueprint, asyncResult)
                );
            };
        }
        
        /// <summary>
        /// On a memory miss it reads the .json on a background read and blocks the calling thread
        /// for up to 10 seconds, then keeps the parsed definition in memory so later lookups skip
        /// the disk.
        /// </summary>
        private BlueprintDefinition ReadStoredBlueprintDefinition(string blueprintId)
        {
            var blueprint = StoredBlueprints.GetBlueprint(blueprintId);
            if (blueprint == null) {
                var filePath = Path.Combine(baseFolderPath, blueprintId + ".json");
                blueprint = new BlueprintDefinition(SimpleJSON.JSONNode.Parse(ReadAllTextFromFile(filePath)
                    .Wait(TimeSpan.FromSeconds(10))
                ));
                StoredBlueprints.SaveBlueprint(blueprintId, blueprint);
            }
            return blueprint;
        }

        /// <summary>
        /// True when the definition is in memory or its .json file exists; the .version file is not
        /// consulted here.
        /// </summary>
        private bool HasStoredDefinitionExist(string blueprintId)
        {
            if(StoredBlueprints.GetBlueprint(blueprintId) != null)
            {
                return true;
            }

            var filePath = Path.Combine(baseFolderPath, blueprintId + ".json");
            return FileExists(filePath);
        }

        /// <summary>
        /// Storing comes before FillData so anything that reacts to the filled result already finds
        /// the definition in the cache.
        /// </summary>
        private void OnBlueprintReceived(BlueprintDefinition blueprint, AsyncResult<BlueprintDefinition> result)
        {
            StoreBlueprintDefinition(blueprint);
            result.FillData(blueprint);
        }

        /// <summary>
        /// Base-folder textures are only ever rendered from the definition, never downloaded.
        /// </summary>
        public AsyncResult<Texture2D> GetBlueprintTexture(string blueprintId, int blueprintVersion)
        {
            return GetTexture(blueprintId, baseFolderPath, GenerateTextureFor(blueprintId, blueprintVersion, baseFolderPath));
        }

        /// <summary>
        /// Thumbnails try the URL first and render the model only if that fails; both paths save
        /// into the thumbnails folder.
        /// </summary>
        public AsyncResult<Texture2D> GetBlueprintThumbnail(string blueprintId, int blueprintVersion, string thumbnailUrl)
        {
            return GetTexture(blueprintId, thumbnailsFolderPath, DownloadOrCreateTextureFor(blueprintId, blueprintVersion, thumbnailUrl));
        }

        /// <summary>
        /// The stored-texture stream emits at most one texture, which fills the result; Concat
        /// subscribes to the fallback coroutine only after that stream completes, and First stops
        /// after the first element. So a stored PNG means the coroutine never starts, while an
        /// empty stream lets it run until its completion supplies the first element. The result is
        /// returned before any of this finishes.
        /// </summary>
        private AsyncResult<Texture2D> GetTexture(string blueprintId, string folder, Func<AsyncResult<Texture2D>, IEnumerator> getTexture)
        {
            var result = new AsyncResult<Texture2D>();
            GetStoredTexture(blueprintId, folder)
                .Do(texture => result.FillData(texture))
                .AsUnitObservable()
                .Concat(getTexture(result).ToObservable())
                .First()
                .Subscribe();

            return result;
        }

        /// <summary>
        /// Looks for folder/id.png. Bytes are read off the main thread and the texture is built
        /// after ObserveOnMainThread, since Unity textures are created on the main thread; the 2x2
        /// size is replaced by LoadImage, and its true argument marks the texture non-readable.
        /// </summary>
        private IObservable<Texture2D> GetStoredTexture(string blueprintId, string folder)
        {
            var storedTextureFile = Path.Combine(folder, blueprintId + ".png");
            if (HasStoredTexture(storedTextureFile))
            {
                return ReadAllBytesFrom(storedTextureFile)
                    .ObserveOnMainThread()
                    .Select(textureBytes =>
                    {
                        var texture = new Texture2D(2, 2, TextureFormat.RGBA4444, false);
                        texture.LoadImage(textureBytes, true);
                        return texture;
                    });
            }

            return Observable.Empty<Texture2D>();
        }



        /// <summary>
        /// These factories capture their arguments and return a coroutine builder that takes the
        /// result to fill; GetTexture uses it as the fallback when no PNG is stored.
        /// </summary>
        private Func<AsyncResult<Texture2D>, IEnumerator> GenerateTextureFor(string blueprintId, int blueprintVersion, string folderPath)
        {
            return result => GetBlueprintAndTexture(blueprintId, blueprintVersion, folderPath, result);
        }

        private Func<AsyncResult<Texture2D>, IEnumerator> DownloadOrCreateTextureFor(string blueprintId, int blueprintVersion, string url)
        {
            return result => DownloadOrCreateThumbnail(blueprintId, blueprintVersion, url, result);
        }

        private Func<AsyncResult<Texture2D>, IEnumerator> DownloadTextureFor(string id, string url, string path)
        {
            return result => Download(id, url, path, result);
        }

        /// <summary>
        /// Download saves into the thumbnails folder on its own; on failure the model is rendered
        /// and saved there instead, and any error from rendering is passed through with its code
        /// and message.
        /// </summary>
        private IEnumerator DownloadOrCreateThumbnail(string thumbnailId, int blueprintVersion, string thumbnailUrl, AsyncResult<Texture2D> result)
        {
            var downloadResult = new AsyncResult<Texture2D>();
            yield return Download(thumbnailId, thumbnailUrl, thumbnailsFolderPath, downloadResult);

            if (downloadResult.Success) {
                result.FillData(downloadResult.Data);
            } else {
                var generateResult = new AsyncResult<Texture2D>();
                yield return GetBlueprintAndTexture(thumbnailId, blueprintVersion, thumbnailsFolderPath, generateResult);
            
                if(generateResult.Success) {
                    result.FillData(generateResult.Data);
                } else {
                    result.SetError(generateResult.ErrorCode, generateResult.ErrorMessage);
                }
            }
        }
        
        /// <summary>
        /// A null or empty URL goes straight to error "500". The WaitUntil predicate also calls the
        /// downloader's Update, so the download only advances while it is polled once per frame.
        /// yield break after success keeps the error line from overwriting the filled result.
        /// </summary>
        private IEnumerator Download(string thumbnailId, string thumbnailUrl, string folder, AsyncResult<Texture2D> result)
        {
            if (!String.IsNullOrEmpty(thumbnailUrl) ) {
                var imageDownloaderAndCache = new ImageDownloader();
                imageDownloaderAndCache.Download(thumbnailUrl);
                yield return new WaitUntil(() => IsImageDownloadComplete(imageDownloaderAndCache));

                if (imageDownloaderAndCache.IsOk) {
                    var texture = imageDownloaderAndCache.Image;
                    if(texture != null) {
                        result.FillData(texture);
                        StoreTexture(thumbnailId, texture, folder);
                        yield break;
                    }
                }
            }
            result.SetError("500", "Cannot download image");
        }

        private bool IsImageDownloadComplete(ImageDownloader imageDownloader)
        {
            imageDownloader.Update();
            return imageDownloader.IsDone;
        }
        
        /// <summary>
        /// Fetches the definition (with the same stale-version cleanup and cache lookup as public
        /// requests), renders it, fills getTexture and saves the PNG into folderPath. A failure at
        /// either step copies that step's error code and message into getTexture.
        /// </summary>
        private IEnumerator GetBlueprintAndTexture(string blueprintId, int blueprintVersion, string folderPath, AsyncResult<Texture2D> getTexture)
        {
            var getBlueprint = GetBlueprintDefinition(blueprintId, blueprintVersion);
            yield return getBlueprint;

            if (getBlueprint.Success) {
                var createTexture = CreateTexture(getBlueprint.Data);
                yield return createTexture;

                if (createTexture.Success) {
                    var texture = createTexture.Data;
                    getTexture.FillData(texture);
                    StoreTexture(blueprintId, texture, folderPath);
                } else {
                    getTexture.SetError(createTexture.ErrorCode, createTexture.ErrorMessage);
                }
            } else {
                getTexture.SetError(getBlueprint.ErrorCode, getBlueprint.ErrorMessage);
            }
        }

        /// <summary>
        /// Builds a temporary ModelPortraitManager for the blueprint; the callback removes it
        /// before filling the result, so each render leaves no preview behind.
        /// </summary>
        private AsyncResult<Texture2D> CreateTexture(BlueprintDefinition blueprint)
        {
            var result = new AsyncResult<Texture2D>();
            var preview = ModelPortraitManager.Create();

            preview.BuildModel(blueprint);
            preview.GenerateAndSaveThumb(0, texture => OnTextureCreated(preview, texture, result));

            return result;
        }

        private void OnTextureCreated(ModelPortraitManager preview, Texture2D texture, AsyncResult<Texture2D> result)
        {
            preview.Remove();
            result.FillData(texture);
        }

        /// <summary>
        /// A null texture is only logged; nothing is written.
        /// </summary>
        private void StoreTexture(string name, Texture2D texture, string path)
        {
            if (texture == null)
            {
                Debug.LogErrorFormat("Texture for cache is null {0}", name);
                return;
            }

            Debug.LogFormat("Cache texture in {0}", path);

            EncodeAndSaveThumbnail(name, path, texture);
        }

        /// <summary>
        /// PNG encoding happens on the calling thread; the write is started with a bare Subscribe
        /// and not awaited, so the file may appear after this returns.
        /// </summary>
        private void EncodeAndSaveThumbnail(string name, string path, Texture2D texture)
        {
            var encodedTexture = texture.EncodeToPNG();
            WriteBytesInFile(Path.Combine(path, name + ".png"), encodedTexture).Subscribe();
        }

        /// <summary>
        /// Concat starts the .json write only after the .version write completes; both run without
        /// being awaited, while the in-memory entry is updated right away and can therefore be
        /// ahead of the disk.
        /// </summary>
        private void StoreBlueprintDefinition(BlueprintDefinition blueprint)
        {
            var filePath = Path.Combine(baseFolderPath, blueprint.Id + ".version");
            Observable.Concat(
                WriteTextInFile(filePath, blueprint.Version.ToString()),
                WriteTextInFile(Path.Combine(baseFolderPath, blueprint.Id + ".json"), blueprint.ToJson().ToString()))
            .Subscribe();

            StoredBlueprints.SaveBlueprint(blueprint.Id, blueprint);
        }

        /// <summary>
        /// Splits the ids into cached ones, read on the async scheduler, and missing ones sent to
        /// the server in one batch from the main thread. Each branch yields one list; Merge plus
        /// ToList collects them and SelectMany flattens them. OnBlueprintsReceived then writes
        /// every returned definition to disk, cached ones included. No version check happens here,
        /// and on any exception the result gets error "500" and is never filled with data.
        /// </summary>
        public AsyncResult<List<BlueprintDefinition>> GetBlueprints(List<string> blueprintsIds)
        {
            var result = new AsyncResult<List<BlueprintDefinition>>();
            var ids = blueprintsIds.ToObservable();

            IObservable<List<BlueprintDefinition>> cachedBlueprints = ids
                .Where(HasStoredDefinitionExist).Select(ReadStoredBlueprintDefinition)
                .ToList().Select(list => list.ToList())
                .SubscribeOn(Scheduler.DefaultSchedulers.AsyncConversions);

            IObservable<List<BlueprintDefinition>> pendingBlueprints = ids
                .Where(blueprintId => !HasStoredDefinitionExist(blueprintId))
                .ToList().ObserveOnMainThread()
                .SelectMany(GetRemoteBlueprints).SubscribeOn(Scheduler.DefaultSchedulers.AsyncConversions);

            Observable.Merge(cachedBlueprints, pendingBlueprints).ToList()
                .Catch((Exception e) => {
                    Debug.LogError(e.Message);
                    result.SetError("500", e.Message);
                    return Observable.Empty<IList<List<BlueprintDefinition>>>();
                })
                .Subscribe(blueprints => {
                    OnBlueprintsReceived(blueprints.SelectMany(b => b).ToList(), result);
                });

            return result;
        }

        /// <summary>
        /// With no ids this completes without emitting, so the merge sees only the cached list.
        /// Each subscription sends one server request, and unsubscribing does not cancel it.
        /// </summary>
        private static IObservable<List<BlueprintDefinition>> GetRemoteBlueprints(IList<string> ids)
        {
            if (ids.Count == 0) {
                return Observable.Empty<List<BlueprintDefinition>>();
            }

            return Observable.Create<List<BlueprintDefinition>>(emitter => {
                Utils.GameInstances.commandsManager.GetBlueprints(ids.ToList(), blueprints => {
                    emitter.OnNext(blueprints);
                    emitter.OnCompleted();
                });
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Each tuple carries a blueprint id and the version the caller expects; the version only
        /// drives stale-file cleanup.
        /// </summary>
        public AsyncResult<List<BlueprintDefinition>> GetPersonalBlueprints(List<Tuple<string, int>> identifiers)
        {
            var result = new AsyncResult<List<BlueprintDefinition>>();
            CreatePersonalBlueprints(result, identifiers);
            return result;
        }

        /// <summary>
        /// An empty id list returns an already-filled empty list with no server call; otherwise the
        /// server reply is stored on disk before the result is filled.
        /// </summary>
        private AsyncResult<List<BlueprintDefinition>> GetPersonalBlueprints(IList<string> identifiers)
        {
            if (identifiers.Count == 0) {
                return new AsyncResult<List<BlueprintDefinition>>(new List<BlueprintDefinition>());
            }

            AsyncResult<List<BlueprintDefinition>> result = new AsyncResult<List<BlueprintDefinition>>();
            Utils.GameInstances.commandsManager.GetPersonalBlueprints(
                identifiers.ToList(),
                blueprints => OnBlueprintsReceived(blueprints, result));
            return result;
        }

        #endregion

        #region Client Cache Management
        /// <summary>
        /// A found file is recorded in StoredTextures so later checks skip the disk; a missing file
        /// is not recorded, so it is looked for again each time.
        /// </summary>
        private bool HasStoredTexture(string textureFile)
        {
            if(StoredTextures.Has(textureFile)) {
                return true;
            }

            var result = FileExists(textureFile);
            if(result) {
                StoredTextures.SaveHasTexture(textureFile);
            }

            return result;
        }

        /// <summary>
        /// Old versions are cleared for every id first, one blocking call each, so the split below
        /// sees the cleaned cache. Missing ids go to the server in one batch, and the coroutine
        /// waits until that AsyncResult is done before emitting its Data. Unlike GetBlueprints,
        /// cached personal definitions are not written back and there is no error handler.
        /// </summary>
        private void CreatePersonalBlueprints(AsyncResult<List<BlueprintDefinition>> result, List<Tuple<string, int>> identifiers)
        {
            identifiers.ForEach(identifier => DeleteOldVersion(identifier.Item1, identifier.Item2));

            var blueprintsList = identifiers.ToObservable();

            var cachedBlueprints = blueprintsList
                .Where(blueprint => HasStoredDefinitionExist(blueprint.Item1)).Select(blueprint => ReadStoredBlueprintDefinition(blueprint.Item1))
                .ToList().Select(list => list.ToList())
                .SubscribeOn(Scheduler.DefaultSchedulers.AsyncConversions);

            var pendingBlueprints = blueprintsList
                .Where(blueprint => !HasStoredDefinitionExist(blueprint.Item1))
                .Select(identifier => identifier.Item1)
                .ToList().ObserveOnMainThread()
                .Select(GetPersonalBlueprints)
                .SelectMany(r => Observable.ToObservable(new WaitUntil(() => r.IsDone)).Select(_ => r.Data))
                .SubscribeOn(Scheduler.DefaultSchedulers.AsyncConversions);

            Observable.Merge(cachedBlueprints, pendingBlueprints).ToList()
                .Subscribe(blueprints => {
                    result.FillData(blueprints.SelectMany(b => b).ToList());
                });

        }

        /// <summary>
        /// Every received definition is persisted before the result is filled.
        /// </summary>
        private void OnBlueprintsReceived(List<BlueprintDefinition> blueprints, AsyncResult<List<BlueprintDefinition>> result)
        {
            blueprints.ForEach(StoreBlueprintDefinition);
            result.FillData(blueprints);
        }

        /// <summary>
        /// Deletes the whole cache root recursively, subfolders included, then recreates the root
        /// and the three thumbnail folders so later writes find them.
        /// </summary>
        public void ClearStore()
        {
            Directory.Delete(baseFolderPath, true);
            Directory.CreateDirectory(baseFolderPath);
            Directory.CreateDirectory(thumbnailsFolderPath);
            Directory.CreateDirectory(collectionsFolderPath);
            Directory.CreateDirectory(dailyRewardFolderPath);
        }

        /// <summary>
        /// Only PNGs directly in the cache root are deleted; thumbnails in the subfolders stay.
        /// </summary>
        public void ClearStoredTextures()
        {
            string[] files = Directory.GetFiles(baseFolderPath, "*.png");
            foreach(var file in files)
            {
                DeleteFile(file);
            }
        }

        /// <summary>
        /// The app version is parsed and formatted with Version before it is written, so
        /// NeedTextureCacheUpdate can parse it back.
        /// </summary>
        public void UpdateCacheVersionFile()
        {
            string cacheFilePath = Path.Combine(baseFolderPath, CLIENT_CACHE_FILE);
            WriteTextInFile(cacheFilePath, new Version(Application.version).ToString()).Subscribe();
        }

        /// <summary>
        /// Missing version file means an update is needed; otherwise versions compare part by part
        /// as numbers, e.g. "1.9.5" is below "2.0.1" and needs an update, while "2.0.10" is above
        /// "2.0.9". The file read blocks until it finishes.
        /// </summary>
        public bool NeedTextureCacheUpdate()
        {
            bool needsUpdate = false;
            
            string cacheFilePath = Path.Combine(baseFolderPath, CLIENT_CACHE_FILE);
            Version minCacheVersion = new Version(MIN_CACHE_VERSION);
            Version currentCacheVersion = null;

            if (FileExists(cacheFilePath))
            {
                string fileText = ReadAllTextFromFile(cacheFilePath).Wait();
                currentCacheVersion = new Version(fileText);
                if (currentCacheVersion < minCacheVersion)
                {
                    needsUpdate = true;
                }
            }
            else
            {
                needsUpdate = true;
            }

            Debug.LogFormat("{0} - {1} - {2}", currentCacheVersion, minCacheVersion, needsUpdate);

            return needsUpdate;
        }

        /// <summary>
        /// Uses the in-memory version when above 0, else the .version file (0 if absent); First
        /// takes whichever comes first. If it is lower than currentVersion, the memory version
        /// resets to 0 and the root PNG and .json are deleted, e.g. stored 2 with current 3.
        /// ToList().Wait() blocks until the chain finishes, including the file read.
        /// </summary>
        private void DeleteOldVersion(string blueprintId, int currentVersion) 
        {
            var storedVersion = StoredBlueprints.GetStoredVersion(blueprintId);
            
            Observable.Concat(
                Observable.Return(storedVersion).Where(version => version > 0),
                GetVersionFromFile(blueprintId))
            .First().Where(version => version < currentVersion)
            .Do(_ => {
                StoredBlueprints.SetStoredVersion(blueprintId, 0);
                DeleteFileIfExists(Path.Combine(baseFolderPath, blueprintId + ".png"));
                DeleteFile(Path.Combine(baseFolderPath, blueprintId + ".json"));
            }).ToList().Wait();
        }

        /// <summary>
        /// A version read from the file is also cached in memory so the next check skips the disk.
        /// </summary>
        private IObservable<int> GetVersionFromFile(string blueprintId)
        {
            var filePath = Path.Combine(baseFolderPath, blueprintId + ".version");
            if (FileExists(filePath)) {
                return ReadAllTextFromFile(filePath)
                    .Select(int.Parse)
                    .Do(v => StoredBlueprints.SetStoredVersion(blueprintId, v));
            }
            return Observable.Return(0);
        }

        private void DeleteFileIfExists(string file)
        {
            if(FileExists(file)) {
                DeleteFile(file);
            }
        }
        #endregion

        /// <summary>
        /// Lets other code persist a definition it already holds, to memory and disk.
        /// </summary>
        public void StoreBlueprint(BlueprintDefinition blueprintDefinition)
        {
            StoreBlueprintDefinition(blueprintDefinition);
        }
        
        /// <summary>
        /// Collection thumbnails are download-only, cached as collectionId.png in the collections
        /// folder.
        /// </summary>
        public AsyncResult<Texture2D> GetCollectionThumbnail(string collectionId, string thumbnailUrl)
        {
            return GetTexture(collectionId, collectionsFolderPath, DownloadTextureFor(collectionId, thumbnailUrl, collectionsFolderPath));
        }

        /// <summary>
        /// Saved under the "_completed" id; the returned result is discarded, so this only warms
        /// the cache.
        /// </summary>
        public void DownloadCompletedCollectionThumbnail(string collectionId, string thumbnailUrl)
        {
            string completeCollectionId = collectionId + "_completed";
            GetTexture(completeCollectionId, collectionsFolderPath, DownloadTextureFor(completeCollectionId, thumbnailUrl, collectionsFolderPath));
        }
        
        /// <summary>
        /// Reads id.png from the collections folder without adding a suffix, so the id must already
        /// include "_completed" to find the files saved above.
        /// </summary>
        public IObservable<Texture2D> GetCompletedCollectionTexture(string id)
        {
            return GetStoredTexture(id, collectionsFolderPath);
        }

        #region I7O Operations

        /// <summary>
        /// These helpers wrap System.IO calls in Observable.Start, which runs them on UniRx's
        /// default scheduler rather than the calling thread; callers either Wait on them or
        /// subscribe without waiting.
        /// </summary>
        private IObservable<string> ReadAllTextFromFile(string cachePath)
        {
            return Observable.Start(() => File.ReadAllText(cachePath));
        }

        private bool FileExists(string cachePath)
        {
            return File.Exists(cachePath);
        }

        private IObservable<byte[]> ReadAllBytesFrom(string textureFile)
        {
            return Observable.Start(() => File.ReadAllBytes(textureFile));
        }

        private void DeleteFile(string file)
        {
            File.Delete(file);
        }

        private IObservable<Unit> WriteBytesInFile(string file, byte[] encodedTexture)
        {
            return Observable.Start(() => File.WriteAllBytes(file, encodedTexture));
        }


        private IObservable<Unit> WriteTextInFile(string file, string text)
        {
            return Observable.Start(() => File.WriteAllText(file, text));
        }

        #endregion


		/// <summary>
		/// Daily reward thumbnails, like collections, are download-only and cached in their own
		/// folder.
		/// </summary>
		public AsyncResult<Texture2D> DownloadDailyRewardThumbnail(string blueprintId, string thumbnailUrl)
		{
            return GetTexture(blueprintId, dailyRewardFolderPath, DownloadTextureFor(blueprintId, thumbnailUrl, dailyRewardFolderPath));
		}

        /// <summary>
        /// Writes to the cache root, where GetBlueprintTexture looks for stored PNGs and where
        /// ClearStoredTextures and DeleteOldVersion delete them.
        /// </summary>
        public void StoreTextureInBaseFolder(string name, Texture2D texture)
        {
            StoreTexture(name, texture, baseFolderPath);
        }
    }
}
