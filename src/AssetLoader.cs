using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

/// <summary>
/// This class handles loading the initial game assets. It also manages unloading them if neccessary.
/// The singleton instance must be destroyed when the main game scene is loaded.
/// </summary>
public class AssetLoader : MonoBehaviour
{
    public delegate void LevelLoadedHandler(string levelName);
    public delegate void AssetBundleProgressHandler(string bundleName, float progress);
    public delegate void AssetBundleFinished(string bundleName, bool success, string errorMessage);

    public enum BundleID
    {
        RESOURCES = 0,
        REGION1,
        REGION2,
        REGION3,
        REGION4,
        COMBATSCENES,
        NUM_BUNDLES,
        BASE_SCENES // not a bundle, but used for filtering
    }

    public enum LevelLoadingEnum
    {
        NONE,
        NORMAL,
        ASYNC,
        ADDITIVE,
        ADDITIVEASYNC
    }

    // These are used to load in/out of bundles for download/caching purposes
    private static int VERSION_NUMBER = 1;

    /// <summary>
    /// The version is part of the folder path and is also the cache version, so raising
    /// VERSION_NUMBER gives new URLs and causes a fresh download.
    /// </summary>
    private static string BUNDLE_FOLDER = GameManager.GAME_PREFIX + "Bundles_v" + VERSION_NUMBER + "/";
    private static string RESOURCE_BUNDLE_FOLDER = "Assets/AssetBundle_Resources/";

    // Can be toggled off to test loading on desktop build
    public static bool LOW_RES_ALLOWED = true;
    public static bool USE_BUNDLES_FOR_SCENES = true;
    private static bool QUICK_LOAD_ENABLED = true;
    private static bool UNLOADING_ENABLED = true;
    private static bool LOAD_EMPTY_SCENE = true;
    private static string EMPTY_SCENE_NAME = "EmptyScene";
    /// <summary>
    /// Both arrays are indexed by BundleID and must stay in the same order as the enum, up to
    /// NUM_BUNDLES.
    /// </summary>
    private static string[] BundleNames = { "Resources", "Region1", "Region2", "Region3", "Region4", "CombatScenes" };
    private static string[] BundlePrintNames = { "Resources", "Region 1", "Region 2", "Region 3", "Region 4", "Combat Scenes" };

    public event AssetBundleProgressHandler BundleProgressCallback;
    public event AssetBundleFinished AssetBundleCallback;
    public event LevelLoadedHandler LevelLoadedCallback;
    // list of bundles currently cached
    private Dictionary<BundleID, AssetBundle> _bundles; // dictionary may not be necessary
    // flag for checking if doing initial download
    private bool _doingInitialDownload;
    // flag to signal cancel downloading
    private bool _cancelDownloads;
    // name of level to load
    private string _levelToLoad;
    // load method to use
    private LevelLoadingEnum _loadMethod;
    // bundle to load level from
    private BundleID _levelBundle;
    // time level was started
    private float _levelLoadStartTime;

    private static AssetLoader _instance;

    // Need this for static load function
    public static void CreateInstance()
    {
        // Only the first call creates the loader; later calls leave the existing one and its state
        // unchanged.
        if (_instance == null)
        {
            GameObject loaderObject = new GameObject("AssetLoader");

            _instance = (AssetLoader)loaderObject.AddComponent(typeof(AssetLoader));

            _instance._cancelDownloads = false;
            _instance._levelToLoad = string.Empty;
            _instance._levelBundle = BundleID.BASE_SCENES;
            _instance._loadMethod = LevelLoadingEnum.NONE;
            _instance._doingInitialDownload = true;
            _instance._bundles = new Dictionary<BundleID, AssetBundle>();

            // The loader lives across scene loads so downloads and callbacks survive level
            // changes.
            DontDestroyOnLoad(loaderObject);
        }
    }

    void OnApplicationQuit()
    {
    }

    public static AssetLoader GetInstance()
    {
        return _instance;
    }

	public static bool Exists() {
		return (_instance != null);
	}

    /// <summary>
    /// This function is to be used to transition between loading levels from bundles or local files.
    /// All CUSTOM assets should be loaded with this function.
    /// </summary>
    /// <param name="resourceName"></param>
    /// <param name="tp"></param>
    /// <returns></returns>
    public static UnityEngine.Object Load(string resourceName, Type tp)
    {
        AssetLoader loader = GetInstance();
        if (loader == null)
        {
            // Before CreateInstance has run (editor tools, test scenes) assets come from Resources.
            return Resources.Load(resourceName, tp);
        }
        // Bundles are searched by file name alone, so two resources in different folders with the
        // same name map to the same bundle entry.
        string[] parts = resourceName.Split('/');
        string fileName = parts[parts.Length - 1];
        AssetBundle bundle = loader.GetBundle(BundleID.RESOURCES);
        if (bundle == null || !bundle.Contains(fileName))
        {
            // Falls back to the Resources path when the resources bundle is missing or lacks the
            // file.
            return Resources.Load(resourceName, tp);
        }
        return bundle.Load(fileName, tp);
	}
	
	public static void LoadLevel(string levelName, LevelLoadingEnum methodToLoad, BundleID bundleToLoadFrom = BundleID.BASE_SCENES)
	{
	    AssetLoader loader = GetInstance();
	    if (loader == null)
	    {
	        // loader might be destroyed, this should never happen
	        return;
	    }
	    loader.SaveLevelToLoad(levelName, methodToLoad, bundleToLoadFrom);
	    // When the scene's bundle is not loaded yet, the request is saved and the load is
	    // deferred. DoLoadBundle loads the level once the download finishes, but only when it is
	    // not doing the initial download.
	    if (USE_BUNDLES_FOR_SCENES && bundleToLoadFrom != BundleID.BASE_SCENES)
	    {
            AssetBundle loadedBundle = loader.GetBundle(bundleToLoadFrom);
	        if (loadedBundle == null)
	        {
	            // first load the bundle
                loader.LoadBundle(bundleToLoadFrom);
	            return;
	        }
	    }
	    loader.DoLoadSavedLevel();
	}
	
	public void ForceReload()
	{
	    UnloadAllBundles();
	    Caching.CleanCache();
	}

    /// <summary>
    /// This function can be called after calling LoadQuick. <br></br>
    /// It will queue any bundles that were not previously downloaded. <br></br>
    /// Makes it so the download will not have a loading screen.
    /// </summary>
    /// <returns></returns>
    public bool CheckQuickDownload()
    {
        // Quick download counts as initial, so finished bundles are unloaded and chained rather
        // than used to load a level.
        _doingInitialDownload = true;
        if (!QUICK_LOAD_ENABLED)
        {
            Caching.CleanCache();
            return false;
        }
        foreach (BundleID bundleID in Enum.GetValues(typeof(BundleID)))
        {
            if (bundleID < BundleID.NUM_BUNDLES)
            {
                // Any bundle not cached at VERSION_NUMBER stops the quick path; the caller then
                // does a full download.
                if (!Caching.IsVersionCached(GetBundleURL(bundleID), VERSION_NUMBER))
                {
                    return false;
                }
            }
        }
        InitializeAssets();
        return true;
    }

    public void InitializeAssets()
    {
        LoadBundle(BundleID.RESOURCES);
    }

    /// <summary>
    /// This function loads the specified bundle.
    /// Notifies main function when complete by invoking finished callback.
    /// </summary>
    public void LoadBundle(BundleID bundleID)
    {
        if (!IsBundleValid(bundleID))
        {
            if (AssetBundleCallback != null)
            {
                // An invalid ID has no print name, so the enum name is reported instead.
                AssetBundleCallback("" + bundleID, false, "Bundle doesn't exist");
            }
            return;
        }
        AssetBundle bundle = GetBundle(bundleID);
        if (bundle != null)
        {
            if (AssetBundleCallback != null)
            {
                AssetBundleCallback(BundlePrintNames[(int)bundleID], true, string.Empty);
            }
            return;
        }

        // Keeps the screen awake during downloads. Nothing in this class sets it back.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        StartCoroutine(DoLoadBundle(bundleID));
    }

    /// <summary>
    /// This function allows the user to cancel any downloads that are currently in progress.
    /// </summary>
    public void CancelAllDownloads()
    {
        _cancelDownloads = true;
    }

    /// <summary>
    /// This method allows one to unload a loaded bundle to free up memory.
    /// </summary>
    /// <param name="bundleID"></param>
    public void UnloadBundleAssets(BundleID bundleID)
    {
        if (UNLOADING_ENABLED)
        {
            AssetBundle bundle = GetBundle(bundleID);
            if (bundle != null)
            {
                _bundles.Remove(bundleID);
                // Passing false unloads the bundle itself but keeps any assets already loaded from
                // it.
                bundle.Unload(false);
            }
        }
    }

    public void UnloadLastLoadedBundle()
    {
        UnloadBundleAssets(_levelBundle);
        _levelBundle = BundleID.BASE_SCENES;
    }

    /// <summary>
    /// This method allows one to unload all loaded bundles.
    /// </summary>
    public void UnloadAllBundles()
    {
        // Goes in reverse, so resources are released last.
        for (int i = (int)BundleID.NUM_BUNDLES - 1; i >= (int)BundleID.RESOURCES; --i)
        {
            UnloadBundleAssets((BundleID)i);
        }
        _bundles.Clear();
    }

    /// <summary>
    /// This function unloads added assets that are no longer referenced in the source library or the scene.
    /// </summary>
    public void UnloadUnused()
    {
        Resources.UnloadUnusedAssets();
    }

    private bool IsBundleValid(BundleID bundleID)
    {
        return bundleID < BundleID.NUM_BUNDLES;
    }

    private AssetBundle GetBundle(BundleID bundleID)
    {
        if (_bundles.ContainsKey(bundleID))
        {
            return _bundles[bundleID];
        }
        return null;
    }

    private IEnumerator DoLoadBundle(BundleID bundleID)
    {
        string bundleName = BundlePrintNames[(int)bundleID];
        string url = GetBundleURL(bundleID);
        Debug.Log("Using Bundle: " + url);
        WWW www = WWW.LoadFromCacheOrDownload(url, VERSION_NUMBER);
        // The loop yields one frame per pass and reports progress until the download is done,
        // fails or is cancelled.
        while (!_cancelDownloads && !www.isDone && www.error == null)
        {
            if (BundleProgressCallback != null)
            {
                BundleProgressCallback(bundleName, www.progress);
            }
            yield return 0;
        }
        if (www.error != null || _cancelDownloads)
        {
            // Clean cache if we failed to load a bundle
            Debug.Log("Error downloading bundle: " + www.error);
            www.Dispose();
            if (AssetBundleCallback != null)
            {
                if (_cancelDownloads)
                {
                    AssetBundleCallback(bundleName, false, "Operation canceled");
                }
                else
                {
                    AssetBundleCallback(bundleName, false, "Error downloading Resources. Please check your internet connection.");
                }
            }
            // Cancellation is reset here, so a later LoadBundle can download again.
            _cancelDownloads = false;
            // cleaning may not be neccessary
            if (!Caching.CleanCache())
            {
                // Caching.CleanCache can fail if files were not released from memory
            }
            yield return false;
        }
        else
        {
            // Load bundle, get assets from bundle and then unload bundle to preserve memory
            AssetBundle bundle = www.assetBundle;
            www.Dispose();
            www = null;
            if (bundle == null)
            {
                if (AssetBundleCallback != null)
                {
                    AssetBundleCallback(bundleName, false, "Error downloading Resources. Please check your internet connection.");
                }
            }
            else
            {
                DontDestroyOnLoad(bundle);
                // The bundle is stored before any level loads, so GetBundle finds it when
                // DoLoadSavedLevel runs.
                _bundles[bundleID] = bundle;
                PlayerPrefs.SetInt("BundleVersion", VERSION_NUMBER);
                if (!_doingInitialDownload)
                {
                    // doing a runtime download from newer version of game
                    if (DoLoadSavedLevel())
                    {
                        yield return true;
                    }
                }
                else
                {
                    // During the initial download, region and combat bundles are only cached to
                    // disk, then unloaded; resources stays loaded for Load.
                    if (bundleID > BundleID.RESOURCES)
                    {
                        // unload bundle so we can save new bundle without excessive memory usage
                        UnloadBundleAssets(bundleID);
                    }
                    // not doing a runtime download from newer version of game
                    if (!USE_BUNDLES_FOR_SCENES || bundleID == BundleID.COMBATSCENES)
                    {
                        // last bundle downloaded
                        if (AssetBundleCallback != null)
                        {
                            AssetBundleCallback(bundleName, true, string.Empty);
                        }
                        PlayerPrefs.Save();
                        if (_doingInitialDownload)
                        {
                            _doingInitialDownload = false;
                        }
                    }
                    else
                    {
                        // download stage
                        // begin downloading next bundle now
                        LoadBundle(bundleID + 1);
                    }
                }
            }
        }
    }

    private string GetBundleURL(BundleID bundleID)
    {
        if (!IsBundleValid(bundleID))
        {
            return string.Empty;
        }
        string platformSuffix = string.Empty;
        // iPhone builds get no suffix, Android gets "_A" and every other platform gets "_P".
        if (Application.platform == RuntimePlatform.Android)
        {
            platformSuffix = "_A";
        }
        else if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            platformSuffix = "_P";
        }
        return GameManager.BASE_HOST + BUNDLE_FOLDER + GameManager.GAME_PREFIX + BundleNames[(int)bundleID] + platformSuffix + ".unity3d";
    }

    private void SaveLevelToLoad(string levelName, LevelLoadingEnum methodToLoad, BundleID fromBundle)
    {
        _levelToLoad = levelName;
        _loadMethod = methodToLoad;
        _levelBundle = fromBundle;
        _levelLoadStartTime = Time.realtimeSinceStartup;
    }

    private bool HasLevelToLoad()
    {
        // A level is pending only when it has both a name and a load method.
        return (_levelToLoad != null && _levelToLoad != string.Empty && _loadMethod != LevelLoadingEnum.NONE);
    }
    private bool DoLoadSavedLevel()
    {
        if (!HasLevelToLoad())
        {
            return false;
        }
        float loadStart = Time.realtimeSinceStartup;
        Debug.Log("Starting to load scene");
        switch (_loadMethod)
        {
            case LevelLoadingEnum.NORMAL:
                // Going through the empty scene first, then unloading and collecting, frees the
                // old scene's assets before the new one loads.
                if (LOAD_EMPTY_SCENE)
                {
                    Application.LoadLevel(EMPTY_SCENE_NAME);
                    UnloadUnused();
                    System.GC.Collect(0);
                }
                Application.LoadLevel(_levelToLoad);
                if (LevelLoadedCallback != null)
                {
                    LevelLoadedCallback(_levelToLoad);
                }
                break;
            case LevelLoadingEnum.ADDITIVE:
                Application.LoadLevelAdditive(_levelToLoad);
                if (LevelLoadedCallback != null)
                {
                    LevelLoadedCallback(_levelToLoad);
                }
                break;
            case LevelLoadingEnum.ASYNC:
                StartCoroutine(DoLoadSavedAsync());
                // The async paths return before the clear below; DoLoadSavedAsync clears the
                // pending level itself once loading is done.
                return true;
            case LevelLoadingEnum.ADDITIVEASYNC:
                StartCoroutine(DoLoadSavedAsync());
                return true;
        }
        _levelToLoad = string.Empty;
        _loadMethod = LevelLoadingEnum.NONE;
        Debug.Log("Level Loading Time: " + (Time.realtimeSinceStartup - loadStart));
        Debug.Log("Full Load Time: " + (Time.realtimeSinceStartup - _levelLoadStartTime));
        return true;
    }

    private IEnumerator DoLoadSavedAsync()
    {
        float loadStart = Time.realtimeSinceStartup;
        switch (_loadMethod)
        {
            case LevelLoadingEnum.ASYNC:
                if (LOAD_EMPTY_SCENE)
                {
                    Application.LoadLevel(EMPTY_SCENE_NAME);
                    UnloadUnused();
                    System.GC.Collect(0);
                }
                AsyncOperation async = Application.LoadLevelAsync(_levelToLoad);
                yield return async;
                if (LevelLoadedCallback != null)
                {
                    LevelLoadedCallback(_levelToLoad);
                }
                break;
            case LevelLoadingEnum.ADDITIVEASYNC:
                AsyncOperation additiveAsync = Application.LoadLevelAdditiveAsync(_levelToLoad);
                yield return additiveAsync;
                if (LevelLoadedCallback != null)
                {
                    LevelLoadedCallback(_levelToLoad);
                }
                break;
        }
        _levelToLoad = string.Empty;
        _loadMethod = LevelLoadingEnum.NONE;
        Debug.Log("Level Loading Time: " + (Time.realtimeSinceStartup - loadStart));
        Debug.Log("Full Load Time: " + (Time.realtimeSinceStartup - _levelLoadStartTime));
    }
}
