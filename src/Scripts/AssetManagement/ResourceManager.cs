/*
 * Resolves game resources and scenes by collection name and a tag mask, and drives the bundle
 * downloads behind them. InitDataBase has to run first: it clears state, registers tags, reads the
 * collection database and pack table from the resman text asset, validates the tag mask and
 * registers every collection's bundles with the shared BundleRequester. A name that is a pack
 * resolves to its member collections in config order, and the first hit wins for loads and scene
 * paths. A collection serves loads only once its state has READY_FOR_USE, which the requester sets
 * as bundles finish; Update must be called each frame to move the requester on.
 */
using UnityEngine;
using System;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Helpers;
using Assets.Scripts.Localization;
using Assets.Scripts.Engine.Scenes;
using Debug = UnityEngine.Debug;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.AssetManagement
{
    public class ResourceManager : SimpleSingleton<ResourceManager>
    {
        public enum BundleSetEnum
        {
            Undefined,
            Tutorial,
            All
        }

        /// <summary>
        /// RequestAllBundles compares this with a collection's PackName as written in the config.
        /// GetScenePath uses it as a key into CollectionPacks, whose keys are lowercased.
        /// </summary>
        public const string SCENES_COLLECTION = "scenes";

        public static string DEFAULT_LANG_CODE = "ru";

        /// <summary>
        /// Keys are lowercased collection names. Every lookup lowercases the name it is given, so
        /// callers can use any case.
        /// </summary>
        public Dictionary<string, Collection> DataBase = new Dictionary<string, Collection>();
        /// <summary>
        /// Lowercased pack name to lowercased member collection names, in config order. Load and
        /// GetScenePath stop at the first member that answers, so the order decides which
        /// collection wins.
        /// </summary>
        public Dictionary<string, string[]> CollectionPacks = new Dictionary<string, string[]>();
        public TagManager TagManager = new TagManager();

        private BundleRequester m_BundleRequester = new BundleRequester();

        /// <summary>
        /// Starts as Undefined. SetupBundleSet moves it to Tutorial or All.
        /// </summary>
        private BundleSetEnum m_BundleSet;

        /// <summary>
        /// Cache for GetLoadedSceneName, refreshed only when the active scene changes.
        /// </summary>
        private string m_LastSceneName = string.Empty;
        private UnityEngine.SceneManagement.Scene m_LastScene;

        public BundleSetEnum BundleSet
        {
            get { return m_BundleSet; }
        }

        /// <summary>
        /// ValidateBundles only finishes if this runs every frame, because the requester starts
        /// loads and notices finished ones only here.
        /// </summary>
        public void Update()
        {            
            m_BundleRequester.Update();
        }

        /// <summary>
        /// Clear also empties TagManager, so InitDataBase has to call this after Clear and before
        /// the tags mask is validated.
        /// </summary>
        private void RegisterTags()
        {
            /* lang tags */
            TagManager.RegisterLangCode("ru", 1);
            TagManager.RegisterLangCode("en", 2);
            TagManager.RegisterLangCode("fr", 3);
            TagManager.RegisterLangCode("de", 4);
            TagManager.RegisterLangCode("it", 5);
            TagManager.RegisterLangCode("es", 6);
            TagManager.RegisterLangCode("jp", 7);

            /* global tags */
            TagManager.RegisterGlobalTag("mobile", "sd");
            TagManager.RegisterGlobalTag("pc", "hd");
            TagManager.RegisterGlobalTag("largescreen", "ls");
            TagManager.RegisterGlobalTag("smallscreen", "ss");

            /* semi-local tags */
            TagManager.RegisterLocalTagsSet(new string[] { "common", "opp", "our" });
            TagManager.RegisterLocalTagsSet(new string[] { "topcard", "cards" });
        }
        
        /// <summary>
        /// The order matters: BuildBundleMap walks DataBase, so it only sees collections that
        /// LoadConfig has just read.
        /// </summary>
        public void InitDataBase()
        {
            Clear();
            RegisterTags();
            LoadConfig();

            TagManager.ValidateGameStateTagsMask();
            BuildBundleMap();
        }

        private void Clear()
        {
            DataBase.Clear();
            TagManager.Clear();
            CollectionPacks.Clear();
        }

        /// <summary>
        /// Once set to All, it never drops back to Tutorial. Undefined or Tutorial with true gives
        /// Tutorial; All with true stays All; false always gives All.
        /// </summary>
        public void SetupBundleSet(bool byTutorial)
        {
            if (byTutorial)
            {
                if (m_BundleSet != BundleSetEnum.All)
                    m_BundleSet = BundleSetEnum.Tutorial;
            }
            else
            {
                m_BundleSet = BundleSetEnum.All;
            }
        }

        /// <summary>
        /// Queues either every collection's bundles or the fixed tutorial list, shows or unhides
        /// the loading popup if anything was queued, then yields each frame until the requester is
        /// idle. A manifest failure keeps the requester busy, so this keeps waiting until a resend
        /// succeeds.
        /// </summary>
        public IEnumerator ValidateBundles(GameObject loadingObj = null, bool getAllHidden = false)
        {
            if (getAllHidden || m_BundleSet == BundleSetEnum.All)
                RequestAllBundles();
            else
                RequestTutorBundles();

            if (IsAnyBundleRequested())
            {
                // The popup is built from its prefab only when no instance exists; an existing one
                // is just shown again.
                if (LoadingFilesController.Instance == null)
                {
                    GameObject prefab = Resources.Load<GameObject>("SmallScreenPrefabs/Pop_up_LoadingFiles");
                    LoadingFilesController downloadingObj = (UnityEngine.Object.Instantiate(prefab) as GameObject).GetComponent<LoadingFilesController>();
                    downloadingObj.Show(loadingObj, getAllHidden);
                }
                else
                {
                    LoadingFilesController.Instance.Unhide();
                }
            }

            while (IsAnyBundleRequested())
            {
                yield return null;
            }
        }

        /// <summary>
        /// Queues the collections in the scenes pack before the others. Collections whose packs are
        /// not bundled, or already requested, are skipped by the requester.
        /// </summary>
        private void RequestAllBundles()
        {
            foreach (Collection col in DataBase.Values)
            {
                if (col.PackName == SCENES_COLLECTION)
                    RequestBundles(col.Name);
            }

            // Так же происходит запрос бандлов из других пакетов коллекций
            foreach (Collection col in DataBase.Values)
            {
                if (col.PackName == SCENES_COLLECTION)
                    continue;

                RequestBundles(col.Name);
            }
        }

        /// <summary>
        /// A fixed tutorial set. Names missing from DataBase are ignored by RequestBundles.
        /// </summary>
        private void RequestTutorBundles()
        {
            RequestBundles("AvailablePlanets_tutor");
            RequestBundles("Popups_tutor");
            RequestBundles("Effects_tutor");
            RequestBundles("Effects_tutor2");
            RequestBundles("Defaults");
            RequestBundles("CardShirts_tutor");
            RequestBundles("DeckShirts");
            RequestBundles("CardTextures_tutor");
            RequestBundles("FactionTextures");
            RequestBundles("Music_tutor");
            RequestBundles("Ranks");
            RequestBundles("Sound_tutor");
            RequestBundles("TacticActivationSound_tutor");
            RequestBundles("PrimaryScenes");
        }

        /// <summary>
        /// An unknown collection is ignored without logging. The collection picks which bundles to
        /// queue using the current game-state tags mask.
        /// </summary>
        private void RequestBundles(string collection)
        {
            Collection col;
            if (DataBase.TryGetValue(collection.ToLower(), out col))
            {
                col.RequestBundles(TagManager.GameStateTagsMask, m_BundleRequester);
            }
        }

        /// <summary>
        /// True while the manifest is loading, after it arrived with loads still running, and after
        /// a manifest failure.
        /// </summary>
        public bool IsAnyBundleRequested()
        {
            return m_BundleRequester.WorkState != BundleRequester.WorkStage.NotStarted &&
                   m_BundleRequester.WorkState != BundleRequester.WorkStage.BundlesReceived;
        }

        public float RequestedBundlesSize()
        {
            return m_BundleRequester.GetPendingSize();
        }

        /// <summary>
        /// The peak pending size, as opposed to RequestedBundlesSize, which is what is still left.
        /// Together they can give a fraction done.
        /// </summary>
        public float BundlesSize()
        {
            return m_BundleRequester.MaxSize;
        }

        public bool IsAnyFailedOperations()
        {
            return m_BundleRequester.IsAnyFailedOperations();
        }

        public string AnyFailedOperationText()
        {
            return m_BundleRequester.AnyFailedOperationText();
        }

        public IAsyncOperationWithProgress GetBundleRequestOperation()
        {
            return m_BundleRequester.GetBundleRequestOperation();
        }

        public void ResendFailedRequests()
        {
            m_BundleRequester.ResendFailedRequests();
        }
        
        /// <summary>
        /// Unknown collections count as not ready.
        /// </summary>
        public bool IsCollectionReadyForUse(string collection)
        {
            Collection col;
            if (DataBase.TryGetValue(collection.ToLower(), out col))
            {
                ResourceFlags state = col.GetState(TagManager.GameStateTagsMask);
                return ((state & ResourceFlags.READY_FOR_USE) != 0);
            }

            return false;
        }

        /// <summary>
        /// Keeps only the part after the last '/': "Scenes/Battle" gives "Battle", and a name with
        /// no slash is returned whole. The string is rebuilt only when the active scene differs
        /// from the cached one.
        /// </summary>
        public string GetLoadedSceneName()
        {
            UnityEngine.SceneManagement.Scene activeScene = SceneManager.GetActiveScene();
            if (activeScene != m_LastScene)
            {
                m_LastScene = activeScene;
                string sceneName = SceneManager.GetActiveScene().name;
                int slashIndex = sceneName.LastIndexOf('/');
                m_LastSceneName = (slashIndex != -1) ? sceneName.Substring(slashIndex + 1) : sceneName;
            }
            return m_LastSceneName;
        }

        /// <summary>
        /// Начать загрузку указанной сцены.
        /// В случае, если бандл ещё не запрошен (т.е. сцена пытается быть загруженной по рпагме),
        /// запрашивает все бандлы сцен.
        /// В итоговый запрос не пойдёт, т.к. он ещё не получен от сервера (пока длится запрос, со сценами ничего нельзя делать).
        /// </summary>
        /// <param name="sceneName">Имя загружаемой сцены (например "TutorialScene")</param>
        /// <param name="mode">Режим загрузки сцены (по умолчанию Single)</param>
        public void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (SceneLoader.HasInstance())
            {
                // The name recorded is the last one GetLoadedSceneName computed, which is the
                // scene being left.
                SceneLoader.Instance.OldSceneName = m_LastSceneName;
            }

            // Собираем путь к ассету сцены
            string scenePath = GetScenePath(sceneName);
            // The path is empty when the scene is not found, or when the scenes collection is not
            // ready and the bundle set is not All.
            if (scenePath == string.Empty)
            {
                // Аварийный случай - попытка загрузить сцену в обход получения бандлов.
                // Сначала запрашиваем все бандлы сцен, затем все бандлы, затем загружаем сцену.
                SetupBundleSet(false);
                // Switching to All comes first, so ValidateBundles inside the coroutine requests
                // every bundle and InternalGetScenePath stops checking readiness.
                HelperCoroutine.Instance.StartCoroutine(EmergencyLoadSceneCoroutine(sceneName, mode));
            }
            else
            {
                // Загружаем ассет через Unity-api
                SceneManager.LoadScene(scenePath, mode);
            }
        }

        private IEnumerator EmergencyLoadSceneCoroutine(string sceneName, LoadSceneMode mode)
        {
            // ValidateBundles is given no loading object and does not force the full set, but the
            // bundle set is already All here, so it requests every bundle anyway.
            yield return HelperCoroutine.Instance.StartCoroutine(ValidateBundles(null, false));

            // The path is looked up again after the bundles arrive.
            AsyncOperation op = LoadSceneAsync(sceneName, mode);
            Debug.LogError("emergency load scene" + sceneName);
            while (!op.isDone)
                yield return null;
        }

        public AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            string scenePath = GetScenePath(sceneName);
            // No check for an empty path is done here.
            return SceneManager.LoadSceneAsync(scenePath, mode);
        }

        private void BuildBundleMap()
        {
            foreach (Collection col in DataBase.Values)
            {
                col.FillBundleMap(m_BundleRequester);
            }
        }

        /// <summary>
        /// When "scenes" is a pack, each member is tried in order and the first non-empty path is
        /// returned. Otherwise the collection named "scenes" is used directly.
        /// </summary>
        private string GetScenePath(string sceneName)
        {
            string collection = SCENES_COLLECTION;
            if (CollectionPacks.ContainsKey(collection))
            {
                string path = string.Empty;
                foreach (string col in CollectionPacks[collection])
                {
                    path = InternalGetScenePath(TagManager.GameStateTagsMask, col, sceneName);
                    if (!string.IsNullOrEmpty(path))
                        return path;
                }
                
                return string.Empty;
            }
            else
            {
                return InternalGetScenePath(TagManager.GameStateTagsMask, SCENES_COLLECTION, sceneName);
            }
        }

        private string InternalGetScenePath(int tagsMask, string collection, string sceneName)
        {
            Collection col;
            if (DataBase.TryGetValue(collection.ToLower(), out col))
            {
                // Readiness is enforced only outside the All bundle set, so with All a path can
                // come back for a collection whose bundle has not finished.
                if (m_BundleSet != BundleSetEnum.All && (col.GetState(TagManager.GameStateTagsMask) & ResourceFlags.READY_FOR_USE) == 0)
                    return string.Empty;

                return col.GetSceneRelPath(tagsMask, sceneName);
            }

            return string.Empty;
        }

        public string[] GetCollectionKeys(string collection, ResourceType type = ResourceType.UNDEFINED)
        {
            return GetCollectionKeys(TagManager.GameStateTagsMask, collection, type);
        }

        public string[] GetCollectionKeys(int tagsMask, string collection, ResourceType type = ResourceType.UNDEFINED)
        {
            // Pack names are compared lower-cased here, and LoadConfig stores pack keys
            // lower-cased as well.
            collection = collection.ToLower();
            // For a pack, the keys of all members are merged without duplicates. The result
            // follows HashSet enumeration order, not member order.
            if (CollectionPacks.ContainsKey(collection))
            {
                HashSet<string> keys = new HashSet<string>();
                foreach (string col in CollectionPacks[collection])
                {
                    string[] collectionKeys = InternalGetCollectionKeys(tagsMask, col, type);
                    foreach (string key in collectionKeys)
                    {
                        if (!keys.Contains(key))
                            keys.Add(key);
                    }
                }

                string[] result = new string[keys.Count];
                int i = 0;
                foreach (string key in keys)
                {
                    result[i++] = key;
                }
                return result;
            }

            return InternalGetCollectionKeys(tagsMask, collection, type);
        }

        /// <summary>
        /// An unknown collection yields an empty array, not null.
        /// </summary>
        public string[] InternalGetCollectionKeys(int tagsMask, string collection, ResourceType type = ResourceType.UNDEFINED) 
        {
            Collection col;
            if (DataBase.TryGetValue(collection.ToLower(), out col))
            {
                return col.GetKeys(tagsMask, type);
            }
            else
            {
                return new string[0];
            }
        }

        /// <summary>
        /// Returns null when the prefab can't be loaded, so callers must check.
        /// </summary>
        public GameObject Instantiate(string collection, string resID)
        {
            GameObject prefab = Load<GameObject>(collection, resID);
            return (prefab == null) ? null : UnityEngine.Object.Instantiate(prefab);
        }

        public GameObject Instantiate(int tagsMask, string collection, string resID)
        {
            GameObject prefab = Load<GameObject>(tagsMask, collection, resID);
            return (prefab == null) ? null : UnityEngine.Object.Instantiate(prefab);
        }

        public GameObject Load(string collection, string resID)
        {
            return Load<GameObject>(collection, resID);
        }

        public T Load<T>(string collection, string resID) where T : UnityEngine.Object
        {
            return Load<T>(TagManager.GameStateTagsMask, collection, resID);
        }

        public GameObject Load(int tagsMask, string collection, string resID)
        {
            return Load<GameObject>(tagsMask, collection, resID);
        }

        /// <summary>
        /// A pack returns the first member that yields an object. Members are loaded with
        /// silentFail, so missing or unready members don't log, and if none match the result is
        /// null. A plain collection name logs its failures.
        /// </summary>
        public T Load<T>(int tagsMask, string collection, string resID) where T : UnityEngine.Object
        {
            collection = collection.ToLower();
            if (CollectionPacks.ContainsKey(collection))
            {
                foreach (string col in CollectionPacks[collection])
                {
                    T loadObject = InternalLoad<T>(tagsMask, col, resID, true);
                    if (loadObject != null)
                        return loadObject;
                }
            }
            else
            {
                return InternalLoad<T>(tagsMask, collection, resID, false);
            }

            return null;
        }

        /// <summary>
        /// Both checks must pass before the collection is asked for the resource: it must exist and
        /// be READY_FOR_USE under tagsMask. Either failure returns null and logs only when
        /// silentFail is false.
        /// </summary>
        private T InternalLoad<T>(int tagsMask, string collection, string resID, bool silentFail) where T : UnityEngine.Object
        {
            Collection col;
            if (DataBase.TryGetValue(collection.ToLower(), out col) == false)
            {
                if (silentFail == false)
                    Debug.LogError("ResourceManager> Unknown collection " + collection);

                return null;
            }
            if ((col.GetState(tagsMask) & ResourceFlags.READY_FOR_USE) == 0)
            {
                if (silentFail == false)
                    Debug.LogError("ResourceManager> collection " + collection + " do not ready for use");

                return null;
            }

            return col.Load<T>(tagsMask, resID);
        }

        /// <summary>
        /// Writes into the project's Resources folder, which is where LoadConfig reads the resman
        /// asset back from. Collections come first: count, then name, base path, ID build mode and
        /// each collection's own data. Packs follow: count, then name, member count and member
        /// names. The order must match LoadConfig line for line.
        /// </summary>
        public void SaveConfig()
        {
            StreamWriter stream = new StreamWriter(Application.dataPath + Path.AltDirectorySeparatorChar + "Resources" + Path.AltDirectorySeparatorChar + "resman.txt");
            stream.WriteLine(DataBase.Count);
            foreach (Collection col in DataBase.Values)
            {
                stream.WriteLine(col.Name);
                stream.WriteLine(col.BasePath);
                stream.WriteLine((int)col.ResIDBuildMode);
                col.SaveTo(stream);
            }

            stream.WriteLine(CollectionPacks.Count);
            foreach (KeyValuePair<string, string[]> unit in CollectionPacks)
            {
                stream.WriteLine(unit.Key);
                stream.WriteLine(unit.Value.Length);
                foreach (string col in unit.Value)
                    stream.WriteLine(col);
            }

            stream.Close();
        }

        public void LoadConfig()
        {
            DataBase.Clear();
            CollectionPacks.Clear();
            // A missing asset leaves the database empty, with no error.
            TextAsset config = Resources.Load("resman") as TextAsset;
            if (config != null)
            {
                System.IO.StreamReader stream = new StreamReader(new MemoryStream(config.bytes));

                // int.Parse throws on a malformed count, and ReadLine returns null past the end,
                // so a truncated file fails partway through.
                int count = int.Parse(stream.ReadLine());
                for (int i = 0; i < count; i++)
                {
                    string name = stream.ReadLine();
                    string path = stream.ReadLine();
                    ResourceIDBuildMode mode = (ResourceIDBuildMode)int.Parse(stream.ReadLine());
                    Collection col = new Collection(this, path, name, mode);
                    col.LoadFrom(stream);
                    // Names that differ only in case collide here, and Dictionary.Add throws.
                    DataBase.Add(name.ToLower(), col);
                }

                count = int.Parse(stream.ReadLine());
                for (int i = 0; i < count; i++)
                {
                    string packName = stream.ReadLine();
                    string[] collections = new string[int.Parse(stream.ReadLine())];
                    for (int j = 0; j < collections.Length; j++)
                    {
                        // Members are lowercased to match DataBase keys; the indexer below throws
                        // if a member names a collection that was not read above.
                        collections[j] = stream.ReadLine().ToLower();
                    }
                    CollectionPacks.Add(packName.ToLower(), collections);
                    foreach (string col in collections)
                    {
                        // PackName keeps the case from the file, while the CollectionPacks key is
                        // lowercased.
                        DataBase[col].PackName = packName;
                    }
                }
            }
        }

        /// <summary>
        /// Each collection decides what to unload for the given language mask.
        /// </summary>
        public void CleanUpOnLangSwitch(int langMask)
        {
            foreach (Collection col in DataBase.Values)
            {
                col.UnloadLocalized(langMask);
            }
        }

        /// <summary>
        /// Walks a directory tree and adds every file that is neither hidden nor .meta to the
        /// collection. The mask starts at 0 and gathers, by OR, the tag mask of each subdirectory
        /// name on the way down, so the same resID can be added again under a different mask.
        /// </summary>
        private void FeedCollection(Collection collection, string path, int mask = 0)
        {
            char dirSep = Path.AltDirectorySeparatorChar;
            DirectoryInfo dir = new DirectoryInfo(path);
            FileInfo[] files = dir.GetFiles();
            foreach (var file in files)
            {
                if ((file.Attributes & FileAttributes.Hidden) == 0 && file.Extension.ToLower() != ".meta")
                {
                    string lastDir = CommonTools.GetRelativePath(path + dirSep, CommonTools.RootDir + collection.BasePath);
                    ResourceDescriptor desc = new ResourceDescriptor
                    {
                        RelPath = lastDir + Path.GetFileNameWithoutExtension(file.Name),
                        Extension = Path.GetExtension(file.Name)
                    };

                    string resID = string.Empty;

                    switch (collection.ResIDBuildMode)
                    {
                        case ResourceIDBuildMode.BY_RELPATH:
                            // The relative path plus the file name, lowercased, with any language
                            // code stripped by TagManager, so localized copies share one ID.
                            resID = (lastDir + Path.GetFileNameWithoutExtension(file.Name)).ToLower();
                            resID = TagManager.RemoveLangCodeFromPath(resID);
                            break;
                        case ResourceIDBuildMode.BY_SUBDIR_WITH_FILENAME:
                            string currentPath = dir.FullName.Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                            // Files sitting directly in the collection's base folder are keyed by
                            // file name alone. Deeper files are prefixed with their directory's
                            // path relative to its parent.
                            if (currentPath == CommonTools.RootDir + collection.BasePath)
                            {
                                resID = Path.GetFileNameWithoutExtension(file.Name).ToLower();
                            }
                            else
                            {
                                resID = (CommonTools.GetRelativePath(path + dirSep, dir.Parent.FullName)
                                       + Path.GetFileNameWithoutExtension(file.Name)).ToLower();
                            }
                            resID = TagManager.RemoveLangCodeFromPath(resID);
                            break;
                        default:
                            // Every other mode keys by the lowercased file name alone, so equal
                            // names in different folders and with the same mask share one ID.
                            resID = Path.GetFileNameWithoutExtension(file.Name).ToLower();
                            break;
                    }

                    collection.Add(mask, resID, desc);
                }
            }

            DirectoryInfo[] subDirs = dir.GetDirectories();
            foreach (var subDir in subDirs)
            {
                // Each level passes its own mask on, merged with the subdirectory's tag.
                FeedCollection(collection, subDir.FullName, mask | TagManager.GetMask(subDir.Name));
            }
        }
    }
}
