/*
 * Reads one or more asset bundle manifests, keeps the most specific variant of each bundle, builds
 * Bundle objects linked to their dependencies, then loads each bundle once to map asset and scene
 * names to the bundle that holds them. Every later load call resolves its target through those
 * maps, loads the dependencies first and then the bundle itself, and records the bundle in a
 * global list or a per-scene list. LoadManifests must finish before any load call, because it
 * creates the dictionaries the other methods read. While the maps are built, prefab assets are
 * offered to the injected network and replay services, and the bundles that accept one are kept
 * for UnloadAssets. Scene lifetime follows InitBundlesForScene, then loads, then UnloadAssets.
 */
#define BUNDLE_LOCALIZATION
#define BUNDLE_LOCALIZATION_IN_CACHE
#undef VERBOSE
namespace TellaDor.Services.AssetBundleSystem
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using TellaDor.Log;
    using TellaDor.Exceptions;
    using UnityEngine;
    using UnityEngine.Networking;
    using Zenject;
    using Object = UnityEngine.Object;
    /// <summary>
    /// Drives all bundle loading through coroutines started with StartCoroutine from its base
    /// class, so each public IEnumerator must itself be run as a coroutine. The callbacks receive
    /// the results.
    /// </summary>
    public class BundleManager : SMKBehaviour
    {
        private static readonly string logTag = "BundleSystem.BundleManager";
        /// <summary>
        /// Receives prefabs found during preload through TryToAddToNet.
        /// </summary>
        [Inject]
        INetworkService netService;
        /// <summary>
        /// Receives prefabs found during preload through TryToAddToReplay.
        /// </summary>
        [Inject]
        ReplayRegisteredAssetsManager replayRegister;


        [Inject]
        DiContainer container;

        [Inject]
        GlobalOrchestratorFromList globalOrchestrator;

        /// <summary>
        /// Holds the translated version of the manifest with the highest manifestversion. Because
        /// the comparison is &gt;=, a later manifest wins a tie: versions 3, 5, 5 give the third
        /// manifest's string. It is set only when LoadManifests reaches the init stage.
        /// </summary>
        public string latestversion
        {
            get { return _latestversion; }
        }

        private string _latestversion;

        /// <summary>
        /// Maps manifest name to translated version. When two manifests share a name, the first one
        /// in path order is kept.
        /// </summary>
        private Dictionary<string, string> _versions;

        public IBundleService BundleService
        {
            get { return _BundleService; }
            set { _BundleService = value; }
        }
        private IBundleService _BundleService;

        /// <summary>
        /// Must be assigned before LoadManifests runs, because CheckLocalizationChanges,
        /// CheckManifestVersion and InitBundles all call it without a null check.
        /// </summary>
        public BundleLocalizator BundleLocalizator
        {
            get { return _BundleLocalizator; }
            set { _BundleLocalizator = value; }
        }

        private BundleLocalizator _BundleLocalizator;

        public Dictionary<string, string> versions
        {
            get { return _versions; }
        }

        public ManifestBundle[] Manifest
        {
            get { return _Manifests; }
        }

        public Dictionary<string, Bundle> bundlesDict
        {
            get { return _bundlesDict; }
        }

        /// <summary>
        /// Becomes false after CheckLocalizationChanges catches its exception, or after a cache
        /// clean whose BundleSystemCheck fails. No code in this class sets it back.
        /// </summary>
        public bool BundleSufficientSpace
        {
            get { return !_bundleInsufficientSpace; }
        }

        /// <summary>
        /// Makes Caching.CleanCache run at most once per instance. CheckLocalizationChanges also
        /// sets it when the initial configuration is not OK, and that stops CheckManifestVersion
        /// from cleaning.
        /// </summary>
        private bool cacheCleaned = false;
        private bool _bundleInsufficientSpace = false;

        private ManifestBundle[] _Manifests;

        private readonly IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();
        private Dictionary<string, Bundle> _bundlesDict;

        /// <summary>
        /// Maps an asset's file name, with its extension and without its directory, to a bundle
        /// name. Lookups lower-case the query, so the keys are expected to be lower case.
        /// </summary>
        private Dictionary<string, string> assetlocalizationDict;
        /// <summary>
        /// Maps a scene file name, without its directory and without ".unity", to a bundle name.
        /// Lookups here are case-sensitive.
        /// </summary>
        private Dictionary<string, string> scenelocalizationDict;

        /// <summary>
        /// Holds bundles loaded while no scene is active. UnloadAssets never unloads them.
        /// </summary>
        private List<Bundle> globalLoadedBundles = new List<Bundle>();
        /// <summary>
        /// Holds bundles first loaded during the current scene. UnloadAssets and UnloadBundle
        /// release them.
        /// </summary>
        private List<Bundle> loadedBundles = new List<Bundle>();
        private List<string> _variants;

        /// <summary>
        /// Rebuilds all lookup state from nothing, in this order: check localization, create and
        /// version every manifest (this may clean the cache), init the bundles of each manifest,
        /// pick the latest version, then preload. If the localization check fails, or space runs
        /// short, the method ends with empty dictionaries and the maps stay unfilled.
        /// </summary>
        public IEnumerator LoadManifests(string[] paths)
        {
            _bundlesDict = new Dictionary<string, Bundle>();

            assetlocalizationDict = new Dictionary<string, string>();
            scenelocalizationDict = new Dictionary<string, string>();

            _versions = new Dictionary<string, string>();

            _Manifests = new ManifestBundle[paths.Length];
            // A false result here leaves _Manifests full of null entries and every map empty, so
            // later lookups find nothing.
            if (CheckLocalizationChanges())
            {
                for (int i = 0; i < paths.Length; i++)
                {
                    // All manifests are created and version-checked before any is loaded, so one
                    // cache clean happens before any download.
                    CheckManifestVersion(paths[i], i);
                }

                // Reflects any cache clean in the loop above whose space check failed.
                if (BundleSufficientSpace)
                {
                    for (int i = 0; i < paths.Length; i++)
                    {
                        logger.Log(logTag, "LoadManifests: Lanzando la inicialización del bundle " + paths[i]);
                        // Runs one manifest at a time. Each InitBundles call overwrites the shared
                        // bestBundleVariantPaths field, and _bundlesDict collects bundles from
                        // every manifest.
                        yield return StartCoroutine(InitBundles(i));
                    }
                    // Starts at 0, so a manifest with a negative manifestversion never sets
                    // _latestversion.
                    int version = 0;
                    foreach (ManifestBundle t in _Manifests)
                    {
                        logger.Log(logTag, "Bundle: " + t.name + " at version: " + t.manifesttraslatedversion);
                        if (t.manifestversion >= version)
                        {
                            version = t.manifestversion;
                            _latestversion = t.manifesttraslatedversion;
                        }
                        if (!_versions.ContainsKey(t.name))
                        {
                            _versions.Add(t.name, t.manifesttraslatedversion);
                        }
                    }
                    // Runs last, so the asset and scene maps cover bundles from all manifests.
                    yield return StartCoroutine(PreloadBundlesAndMapNames());
                }
            }
        }



        /// <summary>
        /// Loads every registered bundle once, in dictionary order. While a bundle is loaded it
        /// records its asset and scene names and registers its prefabs, then it unloads the bundle
        /// before moving on. Because the order is dictionary order, a duplicate asset or scene name
        /// keeps the bundle visited first.
        /// </summary>
        private IEnumerator PreloadBundlesAndMapNames()
        {
            foreach (Bundle bundle in _bundlesDict.Values)
            {
                if (ObjectUtil.IsNotNull(BundleService))
                {
                    // Tells the optional bundle service which bundle is about to load, before the
                    // load starts.
                    BundleService.NotifyBundleLoad(bundle.name);
                }
                logger.LogWarning(logTag, "PreloadBundlesAndMapNames " + bundle.name);
                yield return StartCoroutine(bundle.LoadBundle(true));

                // Must run while the bundle is loaded, because prefabs are loaded from it to be
                // registered.
                bool hasNetAssets = FillAssetLocalizationDict(bundle);
                if (hasNetAssets)
                {
                    // Bundles that registered an asset are remembered, so UnloadAssets unloads
                    // them at every scene end.
                    bundleWithRegisteredAssets.Add(bundle);
                }
                FillSceneLocalizationDict(bundle);
                bundle.UnloadBundle(true, true);
            }
            // Waits for Unity to release the assets left over by the loop before a forced GC.
            yield return Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }

        /// <summary>
        /// Groups the paths by base name and returns one path per name, choosing the most specific
        /// variant. The base name is the text before the first dot, after the last slash or
        /// backslash. The variant is the text after the first dot, split on '_' into device,
        /// resolution and language slots, with "xx" counted as empty. Example: "ui.phone_hd_xx"
        /// gives [phone,hd,""] and "ui.phone_hd_es" gives [phone,hd,es]; the second has fewer empty
        /// slots, so it wins in either order. The result follows dictionary enumeration order.
        /// </summary>
        public static string[] GetBestBundleVariantPaths(string[] paths, IExtendedLogger logger = null)
        {
            Dictionary<string, string> bestVariantPaths = new Dictionary<string, string>();
            Dictionary<string, string[]> bestVariantVariant = new Dictionary<string, string[]>();
            Dictionary<string, string> discardedVariants = new Dictionary<string, string>();
            string[] mainDataDivisions = new[]
            {
                "."
            };
            string[] variantDataDivisions = new[]
            {
                "_"
            };
            foreach (var path in paths)
            {
                string[] mainData = path.Split(mainDataDivisions, StringSplitOptions.RemoveEmptyEntries);
                // Cut off root directory                
                int rootDirIndex = Mathf.Max(mainData[0].LastIndexOf('/'), mainData[0].LastIndexOf('\\'));
                // With no slash present, rootDirIndex is -1 and Substring(0) keeps the whole
                // segment. Example: "bundles/ui" becomes "ui" and "ui" stays "ui".
                string name = mainData[0].Substring(rootDirIndex + 1);

                string[] variant = new string[]
                {
                    String.Empty,
                    String.Empty,
                    String.Empty
                };
                // Bundle Variant Data: Get platform bundle.{device_type}_{graphic_resolution}_{language}
                if (mainData.Length > 1)
                {
                    // RemoveEmptyEntries drops doubled separators, so "phone__es" fills only slots
                    // 0 and 1, as phone and es.
                    string[] variantData = mainData[1].Split(variantDataDivisions,
                        StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < variantData.Length; i++)
                    {

                        string variantDatum = variantData[i].ToLower();

                        // Treats "xx" as a wildcard that stays empty, so it counts as unspecified
                        // in isBetterVariantThan. Slot values are stored in lower case.
                        if (!variantDatum.Equals("xx")) variant[i] = variantDatum;
                    }
                }
                bool alreadyExisted = bestVariantPaths.ContainsKey(name);
                // The first path seen for a name is always taken. A later path replaces it only if
                // it is strictly better, so on a tie the earlier path is kept.
                if (!alreadyExisted || isBetterVariantThan(variant, bestVariantVariant[name]))
                {
                    if (alreadyExisted)
                    {
                        string currentDiscardedVariant = String.Empty;
                        if (discardedVariants.ContainsKey(name)) currentDiscardedVariant = discardedVariants[name];
                        // Collects the replaced paths for this name, separated by "; ", for the
                        // summary log below.
                        discardedVariants[name] = currentDiscardedVariant + bestVariantPaths[name] + "; ";
                    }
                    bestVariantPaths[name] = path;
                    bestVariantVariant[name] = variant;
                }
                else
                {
                    string devicestring = "BundleManager: GetBestBundleVariantPaths -> Error " + path + " no será cargado por haber una variante más específica del bundle " + name + ". Mejor variante: " + bestVariantVariant[name];
                    // Uses the given logger when there is one, and otherwise falls back to Unity's
                    // Debug log.
                    if (logger != null) logger.LogWarning(logTag, devicestring);
                    else Debug.LogWarning("BundleSystem:" + devicestring);
                }
            }
            string debugConsoleFeedback = String.Empty;
            // Writes one summary line per chosen path, followed by any paths it displaced.
            foreach (var key in bestVariantPaths.Keys)
            {
                string realPath = bestVariantPaths[key];
                string discarded = String.Empty;
                if (discardedVariants.ContainsKey(key))
                    discarded = discardedVariants[key];
                debugConsoleFeedback +=
                    "  -" + realPath + (string.IsNullOrEmpty(discarded) ? String.Empty : " (Discarded " + discarded + ")") +
                    "\n";
            }
            string listMessage = "Listado de bundles que se cargarán{\n" + debugConsoleFeedback + "\n}\n";
            if (logger != null) logger.Log(logTag, listMessage);
            else Debug.Log("BundleSystem:" + listMessage);

            // Return collected values.
            var bestVariantValues = bestVariantPaths.Values.ToArray();
            bestVariantPaths.Clear();
            bestVariantPaths = null;
            discardedVariants.Clear();
            discardedVariants = null;
            return bestVariantValues;
        }

        /// <summary>
        /// devuelve true si la variante es mejor que la referencia
        /// </summary>
        private static bool isBetterVariantThan(string[] variant, string[] reference)
        {
            // Fewer empty slots wins and more loses; the priority rules below settle equal counts.
            if(VariantNulls(variant) < VariantNulls(reference)) return true;
            // Compares empty-slot counts first. With equal counts, the language slot outranks the
            // device slot, and the device slot outranks resolution.
            if(VariantNulls(variant) > VariantNulls(reference)) return false;

            // A language beats no language. Example: ["","",es] against [phone,"",""] gives true.
            // Swapped, the check fails here and both checks below, so the result is false and the
            // language variant stays.
            if (!string.IsNullOrEmpty(variant[2]) &&
                string.IsNullOrEmpty(reference[2]))
            {
                return true;
            }
            // A device wins only if the reference has neither a language nor a device. Example:
            // [phone,"",""] against ["",hd,""] gives true.
            if (!string.IsNullOrEmpty(variant[0]) &&
                string.IsNullOrEmpty(reference[2]) &&
                string.IsNullOrEmpty(reference[0]))
            {
                return true;
            }
            if (!string.IsNullOrEmpty(variant[1]) &&
                string.IsNullOrEmpty(reference[2]) &&
                string.IsNullOrEmpty(reference[0]) &&
                string.IsNullOrEmpty(reference[1]))
            {
                return true;
            }
            // Equal variants, or a reference that ranks higher, keep the existing choice.
            return false;
        }

        /// <summary>
        /// Counts null or empty slots, giving 0 to 3 for the three-slot variants built above.
        /// </summary>
        private static int VariantNulls(string[] variant)
        {
            int result = 0;
            foreach (var var in variant)
            {
                if (string.IsNullOrEmpty(var))
                    result++;
            }
            return result;
        }

        /// <summary>
        /// Fill the Asset/BundleName dictionary 
        /// </summary>
        /// <param name="bundle"></param>
        private bool FillAssetLocalizationDict(Bundle bundle)
        {
            // A bundle that reports no asset names adds nothing to the map and registers nothing.
            if (bundle.assetnames == null)
            {
                return false;
            }
            bool hasNetAssets = false;

            foreach (string assetname in bundle.assetnames)
            {

                // Keeps only the file name. Example: "assets/ui/button.prefab" becomes
                // "button.prefab", so lookups must include the extension.
                string name = assetname.Remove(0, assetname.LastIndexOf('/') + 1);

                // The first bundle to claim a name keeps it, and later claims are only logged.
                // Only new names can lead to prefab registration.
                if (assetlocalizationDict.ContainsKey(name))
                {
                    logger.LogWarning(logTag,"BundleManager: FillAssetLocalizationDict -> Error " + name + " is already in the data structure or there is an asset with the same name.");
                }
                else
                {
                    assetlocalizationDict.Add(name, bundle.name);
                    // Non-prefab assets are mapped but never loaded at this stage.
                    if (!StringUtils.HasPrefabExtension(assetname)) continue;
                    var go = bundle.LoadAsset(assetname) as GameObject;
                    hasNetAssets = TryToRegister(go, assetname);                    
                }
            }
            return hasNetAssets;
        }

        /// <summary>
        /// Fill the Scene/BundleName dictionary 
        /// </summary>
        /// <param name="bundle"></param>
        private void FillSceneLocalizationDict(Bundle bundle)
        {
            // A bundle with no scene paths adds nothing.
            if (bundle.scenepaths == null)
            {
                return;
            }
            foreach (string scenepath in bundle.scenepaths)
            {
                // Example: "assets/scenes/Level1.unity" becomes "Level1".
                string name = scenepath.Remove(0, scenepath.LastIndexOf('/') + 1).Replace(".unity", string.Empty);
                if (scenelocalizationDict.ContainsKey(name))
                {
                    logger.LogWarning(logTag, "BundleManager: FillSceneLocalizationDict -> Error " + name + " is already in the data structure or there is a scene with the same name.");
                }
                else
                {
                    scenelocalizationDict.Add(name, bundle.name);
                }
            }
        }

        /// <summary>
        /// Creates the manifest and checks its version, cleaning the cache if it is deprecated.
        /// </summary>
        private void CheckManifestVersion(string assetbundlepath, int ManifestIndex = 0)
        {
            // Builds the manifest object for this slot. If it reports an error, no version is read
            // and no cache clean is considered.
            _Manifests[ManifestIndex] = new ManifestBundle(assetbundlepath, false);

            if (!_Manifests[ManifestIndex].ManifestError)
            {
                _Manifests[ManifestIndex].obtainversion();

                // Only the first deprecated manifest cleans the cache, and the clean covers all of
                // Unity's cache, not just this manifest's bundles.
                if (!cacheCleaned && _Manifests[ManifestIndex].IsABundleDeprecatedVersion())
                {
                    Caching.CleanCache();
                    cacheCleaned = true;

                    // The localizator's check runs only right after a clean. A failure marks space
                    // as insufficient, which stops LoadManifests before InitBundles.
                    if (!_BundleLocalizator.BundleSystemCheck())
                    {
                        _bundleInsufficientSpace = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only when IsOkInitialConfiguration throws AssetBundleSystemCheckException.
        /// Any other exception is not caught here.
        /// </summary>
        private bool CheckLocalizationChanges()
        {
            try
            {
                if (!_BundleLocalizator.IsOkInitialConfiguration())
                {
                    // A configuration that is not OK marks the cache as already cleaned, so
                    // CheckManifestVersion will not call Caching.CleanCache.
                    cacheCleaned = true;

                }
            }
            catch (AssetBundleSystemCheckException)
            {
                cacheCleaned = true;
                _bundleInsufficientSpace = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads one manifest bundle and reads its bundle list. It registers a Bundle for each
        /// approved best variant, then fills each unwired bundle's dependency array from this
        /// manifest. It logs and stops when the manifest is missing or has an error.
        /// </summary>
        private IEnumerator InitBundles(int ManifestIndex = 0)
        {
            ManifestBundle _Manifest = _Manifests[ManifestIndex];

            if (!_Manifest.ManifestError)
            {
                logger.LogWarning(logTag, "InitBundles _Manifest(" + _Manifest.name + ")");
                yield return StartCoroutine(_Manifest.LoadBundle(false));
                _Manifest.LoadManifest();
                // Overwrites the shared field, so the variant list always belongs to the manifest
                // being processed now.
                if (_Manifest.bundlenames != null)
                    bestBundleVariantPaths = GetBestBundleVariantPaths(_Manifest.bundlenames, logger);
            }

            // Also reached when ManifestError was already set before loading, because then
            // bundlenames was never read.
            if (_Manifest.bundlenames == null || _Manifest.ManifestError)
            {
                string errormessage = "BundleManager: InitBundles -> Error Manifest " + _Manifest.path + " Not Found ";

                SMKException error = new SMKException(ErrorCodes.GROUP_BUNDLES, ErrorCodes.CODE_BUNDLES_MANIFEST_NOT_FOUND, errormessage);
                logger.LogException(error);

                yield break;
            }

            #region para crear bundles desde el manifest
            foreach (string bundlename in bestBundleVariantPaths)
            {
                // Example: "ui.phone_hd_es" gives name "ui" and variant "phone_hd_es". A path with
                // no dot gives a null variant.
                string[] splitedBundleName = bundlename.Split('.');
                string variant = null;
                if (splitedBundleName.Length > 1)
                {
                    variant = splitedBundleName[1];
                }
                // The localizator can still veto the chosen variant, and a vetoed path creates no
                // Bundle.
                if(_BundleLocalizator.ApproveVariant(variant,bundlename,bestBundleVariantPaths))
                {
                    var name = splitedBundleName[0];
                    // The hash is looked up by the full variant path, while the dictionary key is
                    // only the base name.
                    var bundle = new Bundle(splitedBundleName[0], variant, _Manifest.path, _Manifest.bundleHashes[bundlename], false);
                    // A base name already registered, whether by this manifest or an earlier one,
                    // keeps its first Bundle. The repeat is logged as an error.
                    if (!_bundlesDict.ContainsKey(name))
                    {
                        logger.LogWarning(logTag, "InitBundles Registrando en _bundlesDict " + name + "=" + bundle.name + (string.IsNullOrEmpty(bundle.variant)?string.Empty:"."+bundle.variant));
                        _bundlesDict.Add(name, bundle);
                    }
                    else
                    {
                        logger.LogException(new SMKException(ErrorCodes.GROUP_BUNDLES, ErrorCodes.CODE_BUNDLES_ERROR_BUNDLE_REPEATED, "BundleManager: InitBundles -> Bundle repeated " + splitedBundleName[0]));
                        logger.LogError(logTag, "BundleManager: InitBundles -> There already is a bundle named " + splitedBundleName[0] + ". Something is wrong with the bundle structure.");
                    }
                }
            }

            // Goes over every registered bundle, including those from earlier manifests. Bundles
            // already wired are skipped. A bundle whose lookup failed stays unflagged and is tried
            // again on the next manifest's pass.
            foreach (Bundle bundle in _bundlesDict.Values)
            {
                if (!bundle.addedDependencies)
                {
                    try
                    {
                        // Any exception in this block, such as a missing key for this bundle, ends
                        // in the catch below, which leaves dependentBundles unset.
                        string[] dependencies = _Manifest.bundleDependencies[bundle.completename];
                        List<Bundle> bundlelist = new List<Bundle>();
                        foreach (string dependency in dependencies)
                        {
                            string[] splittedDependency = dependency.Split('.');
                            // Skips dependencies on variants the localizator rejects. A dependency
                            // with no dot is never skipped here.
                            if (splittedDependency.Length >= 2 && !_BundleLocalizator.ApproveVariant(splittedDependency[1], splittedDependency[0], bestBundleVariantPaths))
                            {
                                continue;
                            }
                            Bundle value = null;
                            // Resolves a dependency by base name to whichever variant was
                            // registered. Missing ones are logged and left out of the array.
                            if (!_bundlesDict.TryGetValue(splittedDependency[0], out value))
                            {
                                logger.LogError(logTag, "BundleManager: InitBundles -> Bundle not found " + splittedDependency[0]);
                                logger.LogException(new SMKException(ErrorCodes.GROUP_BUNDLES, ErrorCodes.CODE_BUNDLES_BUNDLE_NOT_FOUND, "BundleManager: InitBundles -> Bundle not found " + splittedDependency[0]));
                            }
                            else
                            {
                                bundlelist.Add(value);
                            }
                        }
                        bundle.dependentBundles = bundlelist.ToArray();
                        bundle.addedDependencies = true;
                    }
                    catch
                    {
                        logger.LogError(logTag, "InitBundles: Error " + bundle.completename + " does not exist in manifest dependencies.");
                        logger.LogException(new SMKException(ErrorCodes.GROUP_BUNDLES, ErrorCodes.CODE_BUNDLES_BUNDLE_NOT_FOUND, "BundleManager: InitBundles -> Bundle not found " + bundle.completename));
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Determines if the given objet manages the function to register on any of the dedicated managers.
        /// </summary>
        bool TryToRegister(GameObject go, string assetname)
        {
            bool result = false;
            result = TryToAddToNet(go, assetname);
            result |= TryToAddToReplay(go, assetname);
            return result;
        }
        bool TryToAddToNet(GameObject go, string s)
        {
            return netService.RegisterSpawnableObject(go);
        }

        bool TryToAddToReplay(GameObject go, string s)
        {
            return replayRegister.RegisterRuntimeGameObject(go);
        }

        /// <summary>
        /// Loads the dependency tree depth-first, so every dependency is loaded before the bundle
        /// that needs it.
        /// </summary>
        IEnumerator LoadBundle(Bundle bundle)
        {
            yield return StartCoroutine(LoadDependantBundles(bundle.dependentBundles));

            // If another coroutine is already loading this bundle, this call starts a load too and
            // then waits until the loading flag clears.
            if (bundle.loading)
            {
                logger.LogWarning(logTag, "LoadBundle (bundle is loading) " + bundle.name);
                yield return StartCoroutine(bundle.LoadBundle(false));
                while (bundle.loading)
                {
                    yield return null;
                }
            }
            else
            {
                logger.LogWarning(logTag, "LoadBundle (bundle is not loading) " + bundle.name);
                yield return StartCoroutine(bundle.LoadBundle(false));
            }
        }

        /// <summary>
        /// Loads the dependencies one after another, each one with its own dependencies first.
        /// </summary>
        IEnumerator LoadDependantBundles(Bundle[] bundles)
        {
            foreach (Bundle bundle in bundles)
            {
                logger.LogWarning(logTag, "LoadDependantBundles  " + bundle.name);
                yield return StartCoroutine(LoadBundle(bundle));
            }
        }

        /// <summary>
        /// Always invokes the callback. It passes null when the asset is unmapped, when its bundle
        /// is missing, or when the bundle lacks the asset. The bundle is still tracked as loaded
        /// when the asset comes back null.
        /// </summary>
        public IEnumerator LoadAsset(string assetName, Action<Object> result)
        {
            Object resultObject = null;
            Bundle targetBundle = FindBundleByAssetName(assetName);
            if (targetBundle != null)
            {
                logger.LogWarning(logTag, "LoadAsset  " + targetBundle.name);
                yield return StartCoroutine(LoadBundle(targetBundle));
                resultObject = targetBundle.LoadAsset(assetName);
                if (resultObject == null)
                {
                    logger.LogException(new SMKException(ErrorCodes.GROUP_BUNDLES, ErrorCodes.CODE_BUNDLES_ASSET_NOT_IN_BUNDLE, "Asset not found " + assetName));
                    logger.LogError(logTag, "BundleManager: LoadAsset -> Asset not found " + assetName + " in " + targetBundle.name + " bundle.");
                }
                AddLoadedBundle(targetBundle);
            }
            result(resultObject);
        }

        /// <summary>
        /// Lower-cases the name to match the asset map, then finds the Bundle by the mapped bundle
        /// name. It returns null and logs when either step fails.
        /// </summary>
        private Bundle FindBundleByAssetName(string assetName)
        {
            string bundlename;
            assetlocalizationDict.TryGetValue(assetName.ToLower(), out bundlename);

            if (!string.IsNullOrEmpty(bundlename))
            {
                Bundle result = null;
                _bundlesDict.TryGetValue(bundlename, out result);
                if (result != null)
                {
                    return result;
                }
                string message = "BundleManager: LoadAsset -> Bundle not found " + bundlename;
                logger.LogException(new SMKException(ErrorCodes.GROUP_BUNDLES, ErrorCodes.CODE_BUNDLES_BUNDLE_NOT_FOUND, message));
            }
            else
            {
                string message = " BundleManager: LoadAsset -> Trying to load an unlocalizable asset (" + assetName +
                                 "). value is null or empty";
                logger.LogException(new SMKException(ErrorCodes.GROUP_BUNDLES, ErrorCodes.CODE_BUNDLES_ASSET_NOT_IN_ANY_BUNDLE, message));
            }
            return null;
        }
        /// <summary>
        /// Loads from Resources synchronously, cutting the name at its first dot. Example:
        /// "ui/button.prefab" becomes "ui/button", and "a.b.c" becomes "a". The callback is
        /// optional, and the same object is also returned, null when not found.
        /// </summary>
        public Object LoadFromResources(string assetName, Action<Object> result)
        {
            string resourcePath = assetName;
            if (resourcePath.Contains("."))
            {
                resourcePath = assetName.Split('.')[0];
            }
            var resultObject = Resources.Load(resourcePath);
            if (ObjectUtil.IsNull(resultObject))
            {
                logger.LogError(logTag, "Resources: LoadFromResources -> Asset " + assetName + " is not include in resources folder.");
            }
            if (result != null) result(resultObject);
            return resultObject;
        }

        Object LoadFromResourcesInEditorIfResultNull(Object resultObject, string assetName)
        {

            return resultObject;
        }

        /// <summary>
        /// Works in two passes. The first collects the distinct bundles behind the names, in
        /// first-seen order. The second loads each bundle and pulls out the names mapped to it.
        /// Results are grouped by bundle, not by input order. Example: names [a from b1, c from b2,
        /// d from b1] give [a, d, c]. Bad names are dropped, so the array can be shorter than
        /// names.
        /// </summary>
        public IEnumerator LoadAssets(string[] names, Action<Object[]> results)
        {
            List<Bundle> bundlesFound = new List<Bundle>();
            List<Object> resultObjects = new List<Object>();
            foreach (string t in names)
            {
                if (!string.IsNullOrEmpty(t))
                {
                    string bundlename;
                    assetlocalizationDict.TryGetValue(t.ToLower(), out bundlename);
                    Bundle result = null;

                    if (string.IsNullOrEmpty(bundlename))
                    {
                        logger.LogException(new SMKException(ErrorCodes.GROUP_BUNDLES, ErrorCodes.CODE_BUNDLES_ASSET_NOT_IN_ANY_BUNDLE, "BundleManager: LoadAssets -> Asset " + t + " was not found in any bundle."));
                        logger.LogError(logTag, "BundleManager: LoadAssets -> Asset " + t + " was not found in any bundle.");
                    }
                    else
                    {
                        _bundlesDict.TryGetValue(bundlename, out result);
                        if (ObjectUtil.IsNotNull(result) && !bundlesFound.Contains(result))
                        {
                            bundlesFound.Add(result);
                        }
                        else if (result == null)
                        {
                            logger.LogException(new SMKException(ErrorCodes.GROUP_BUNDLES, ErrorCodes.CODE_BUNDLES_BUNDLE_NOT_FOUND, "Bundle not found " + bundlename));
                            logger.LogError(logTag, "BundleManager: LoadAssets -> Bundle not found " + bundlename);
                        }
                    }
                }
                else
                {
                    string message = " BundleManager: LoadAssets -> Trying to load an unlocalizable asset (" + t +
                                     "). value is null or empty";
                    logger.LogException(new SMKException(ErrorCodes.GROUP_BUNDLES, ErrorCodes.CODE_BUNDLES_ASSET_NOT_IN_ANY_BUNDLE, message));
                    logger.LogError(logTag, message);
                }
            }
            // Each bundle is loaded, read and tracked before the next one starts.
            foreach (Bundle bundle in bundlesFound)
            {
                logger.LogWarning(logTag, "LoadAssets  " + bundle.name);
                yield return StartCoroutine(LoadBundle(bundle));

                List<string> bundleassetnames = new List<string>();
                // Names that are empty or unmapped are logged again on the pass for every found
                // bundle.
                foreach (string t in names)
                {
                    if (!string.IsNullOrEmpty(t) && assetlocalizationDict.ContainsKey(t.ToLower()))
                    {
                        string bundlename = assetlocalizationDict[t.ToLower()];
                        // Compares bundle names without case, skips repeated names, and asks the
                        // bundle whether it really contains the asset.
                        if (bundlename.ToLower().Equals(bundle.name.ToLower()) && !bundleassetnames.Contains(t) && bundle.IsTheAssetPresent(t))
                        {
                            bundleassetnames.Add(t);
                            logger.Log(logTag, "BundleManager: LoadAssets -> Asset " + t + " will be loaded from " + bundlename + " bundle.");
                        }
                    }
                    else
                    {
                        string assetname = (ObjectUtil.IsNull(t) ? "null" : t);
                        string message = string.IsNullOrEmpty(t) ? "BundleManager: LoadAssets -> Trying to load an asset with " + assetname + " invalid name" : "Unable to find asset " + t + " in the internal data structure";
                        logger.LogException(new SMKException(ErrorCodes.GROUP_BUNDLES, ErrorCodes.CODE_BUNDLES_ASSET_NOT_IN_ANY_BUNDLE, message));
                        logger.LogError(logTag, message);
                    }
                }
                resultObjects.AddRange(bundle.LoadAssets(bundleassetnames.ToArray()));
                AddLoadedBundle(bundle);
            }
            // Always invoked, with an empty array when nothing resolved.
            results(resultObjects.ToArray());
        }


        /// <summary>
        /// Skips the asset map and looks up the bundle directly by its dictionary key, the base
        /// name, which is case-sensitive. The callback always runs, with null on any failure.
        /// </summary>
        public IEnumerator LoadAssetOfABundle(string name, string bundleName, Action<Object> result)
        {
            Object resultObject = null;
            if (!string.IsNullOrEmpty(bundleName))
            {
                Bundle bundle = null;
                _bundlesDict.TryGetValue(bundleName, out bundle);
                if (bundle != null)
                {
                    logger.LogWarning(logTag, "LoadAssetOfABundle  " + bundle.name);
                    yield return StartCoroutine(LoadBundle(bundle));
                    resultObject = bundle.LoadAsset(name);
                    if (resultObject == null)
                    {
                        logger.LogException(new SMKException(ErrorCodes.GROUP_BUNDLES, ErrorCodes.CODE_BUNDLES_ASSET_NOT_IN_BUNDLE, "Asset not found " + name));
                        logger.LogError(logTag, "BundleManager: LoadAssetOfABundle -> Asset not found " + name + " in " + bundleName + " bundle.");
                    }
                    AddLoadedBundle(bundle);
                }
                else
                {
                    logger.LogException(new SMKException(ErrorCodes.GROUP_BUNDLES, ErrorCodes.CODE_BUNDLES_BUNDLE_NOT_FOUND, "Bundle not found " + bundleName));
                    logger.LogError(logTag, "BundleManager: LoadAssetOfABundle -> Bundle not found " + bundleName);
                }
            }
            else
            {
                string message = ObjectUtil.IsNull(bundleName) ? "BundleManager: LoadAssetOfABundle -> Bundle name " + bundleName + "is null." : "BundleManager: LoadAssetOfABundle -> Bundle name" + bundleName + "is empty.";
                logger.LogException(new SMKException(21, 2, string.Empty));
                logger.LogError(logTag, message);
            }
            result(resultObject);
        }

        /// <summary>
        /// Passes names to the bundle as given, after only a check on the bundle name. The callback
        /// always runs, with an empty array on failure.
        /// </summary>
        public IEnumerator LoadAssetsOfABundle(string[] names, string bundleName, Action<Object[]> results)
        {
            List<Object> resultObjects = new List<Object>();
            if (!string.IsNullOrEmpty(bundleName))
            {
                Bundle bundle = null;
                _bundlesDict.TryGetValue(bundleName, out bundle);
                if (bundle != null)
                {
                    logger.LogWarning(logTag, "LoadAssetsOfABundle  " + bundle.name);
                    yield return StartCoroutine(LoadBundle(bundle));
                    resultObjects.AddRange(bundle.LoadAssets(names));
                    AddLoadedBundle(bundle);
                }
                else
                {
                    logger.LogException(new SMKException(ErrorCodes.GROUP_BUNDLES, ErrorCodes.CODE_BUNDLES_BUNDLE_NOT_FOUND, "Bundle not found " + bundleName));
                    logger.LogError(logTag, "BundleManager: LoadAssetsOfABundle -> Bundle not found " + bundleName);
                }
            }
            else
            {
                string message = ObjectUtil.IsNull(bundleName) ? "BundleManager: LoadAssetsOfABundle -> Bundle name " + bundleName + "is null." : "BundleManager: LoadAssetsOfABundle -> Bundle name" + bundleName + "is empty.";
                logger.LogException(new SMKException(21, 2, string.Empty));
                logger.LogError(logTag, message);
            }
            results(resultObjects.ToArray());
        }

        /// <summary>
        /// Loads every asset in the named bundle. The callback always runs, with an empty array
        /// when the name is empty or unknown.
        /// </summary>
        public IEnumerator LoadAllTheAssetsOfABundle(string bundleName, Action<Object[]> results)
        {
            List<Object> resultObjects = new List<Object>();
            if (!string.IsNullOrEmpty(bundleName))
            {
                Bundle bundle = null;
                _bundlesDict.TryGetValue(bundleName, out bundle);
                if (bundle != null)
                {
                    logger.LogWarning(logTag, "LoadAllTheAssetsOfABundle  " + bundle.name);
                    yield return StartCoroutine(LoadBundle(bundle));
                    resultObjects.AddRange(bundle.LoadAllTheAssets());
                    AddLoadedBundle(bundle);

                }
                else
                {
                    logger.LogException(new SMKException(ErrorCodes.GROUP_BUNDLES, ErrorCodes.CODE_BUNDLES_BUNDLE_NOT_FOUND, "Bundle not found " + bundleName));
                    logger.LogError(logTag, "BundleManager: LoadAllTheAssetsOfABundle -> Bundle not found " + bundleName);
                }
            }
            else
            {
                string message = ObjectUtil.IsNull(bundleName) ? "BundleManager: LoadAllTheAssetsOfABundle -> Bundle name " + bundleName + "is null." : "BundleManager: LoadAssetsOfABundle -> Bundle name" + bundleName + "is empty.";
                logger.LogException(new SMKException(21, 2, string.Empty));
                logger.LogError(logTag, message);
            }
            results(resultObjects.ToArray());
        }

        /// <summary>
        /// Carga de forma asincrona el bundle que contiene una escena
        /// </summary>
        /// <param name="onStatusChanged">delegado para ser notificado del cambio del status de la carga.</param>
        public IEnumerator LoadScene(string sceneName, bool isAdditive, Action<string, BundleLoadStatus> onStatusChanged, Action<DiContainer> onPreBinding, Action<DiContainer> onPostBinding)
        {
            // Loads only the bundle that holds the scene, reporting STARTED and then FINISHED
            // around the load. If the scene or its bundle is unknown, it only logs and sends no
            // status.
            string bundlename;
            if (!string.IsNullOrEmpty(sceneName) && scenelocalizationDict.TryGetValue(sceneName, out bundlename))
            {
                Bundle bundle = null;
                if (_bundlesDict.TryGetValue(bundlename, out bundle))
                {
                    onStatusChanged.Invoke(sceneName, BundleLoadStatus.STARTED);
                    logger.LogWarning(logTag, "LoadScene  " + bundle.name);
                    yield return StartCoroutine(LoadBundle(bundle));
                    onStatusChanged.Invoke(sceneName, BundleLoadStatus.FINISHED);
                }
                else
                {
                    string message = "BundleManager: LoadScene -> Bundle name " + bundlename + "cannot be found.";
                    logger.LogException(new SMKException(ErrorCodes.GROUP_BUNDLES, ErrorCodes.CODE_BUNDLES_BUNDLE_NOT_FOUND, string.Empty));
                    logger.LogError(logTag, message);
                }
            }
            else
            {
                string message = string.IsNullOrEmpty(sceneName) ? "BundleManager: LoadScene -> Scene name is not valid, null or empty." : "BundleManager: LoadScene -> Scene not found " + sceneName;
                logger.LogException(new SMKException(ErrorCodes.GROUP_BUNDLES, ErrorCodes.CODE_BUNDLES_SCENE_NOT_FOUND, message));
                logger.LogError(logTag, message);
            }
        }

        /// <summary>
        /// Carga el bundle que contiene una escena
        /// </summary>
        public IEnumerator LoadSceneBundle(string sceneName, Action onBundleLoaded)
        {
            string bundlename;
            // Calls onBundleLoaded only on success. An unknown scene or bundle ends the coroutine
            // with no log and no callback.
            if (!string.IsNullOrEmpty(sceneName) && scenelocalizationDict.TryGetValue(sceneName, out bundlename))
            {
                Bundle bundle = null;
                if (_bundlesDict.TryGetValue(bundlename, out bundle))
                {
                    logger.LogWarning(logTag, "LoadSceneBundle  " + bundle.name);
                    yield return StartCoroutine(LoadBundle(bundle));
                    onBundleLoaded.Invoke();
                }
            }
        }

        /// <summary>
        /// Unloads the scene's bundle directly. It does not touch loadedBundles or
        /// globalLoadedBundles.
        /// </summary>
        public void UnloadSceneBundle(string sceneName)
        {
            string bundlename;
            if (!string.IsNullOrEmpty(sceneName) && scenelocalizationDict.TryGetValue(sceneName, out bundlename))
            {
                Bundle bundle = null;
                if (_bundlesDict.TryGetValue(bundlename, out bundle))
                {
                    bundle.UnloadBundle(true, false);
                }
            }
        }

        /// <summary>
        /// Maps each scene to its bundle and loads all those bundles. It then loads the scenes in
        /// order through ZenjectAsyncLoadLevel, reporting INTERVAL after each, unloads the bundles
        /// with the false flag, and reports FINISHED. Two scenes in the same bundle put that bundle
        /// in the list twice.
        /// </summary>
        public IEnumerator LoadScenes(string[] sceneNames, bool isAdditive, Action<string, BundleLoadStatus> onStatusChanged, Action<DiContainer> onPreBinding, Action<DiContainer> onPostBinding)
        {
            List<string> bundlenames = new List<string>();
            List<Bundle> bundlestoload = new List<Bundle>();

            foreach (string name in sceneNames)
            {
                string bundlename;
                if (!string.IsNullOrEmpty(name) && scenelocalizationDict.TryGetValue(name, out bundlename))
                {
                    bundlenames.Add(bundlename);
                }
                else
                {
                    logger.LogException(new SMKException(ErrorCodes.GROUP_BUNDLES, ErrorCodes.CODE_BUNDLES_SCENE_NOT_FOUND, "Scene not found " + name));
                    logger.LogError(logTag, "BundleManager: LoadScenes -> Scene not found " + name);
                }
            }
            foreach (string bundlename in bundlenames)
            {
                Bundle result = null;
                if (_bundlesDict.TryGetValue(bundlename, out result))
                {
                    bundlestoload.Add(result);
                }
                else
                {
                    string message = string.IsNullOrEmpty(bundlename) ? "BundleManager: LoadScene -> Bundle name (" + bundlename + ") is not valid." : "BundleManager: LoadAssetsOfABundle -> Bundle name (" + bundlename + ") cannot be found.";
                    logger.LogException(new SMKException(ErrorCodes.GROUP_BUNDLES, ErrorCodes.CODE_BUNDLES_BUNDLE_NOT_FOUND, string.Empty));
                    logger.LogError(logTag, message);
                }
            }
            // STARTED and FINISHED are sent with an empty scene name, even when no bundle
            // resolved.
            onStatusChanged.Invoke(string.Empty, BundleLoadStatus.STARTED);
            foreach (Bundle bundle in bundlestoload)
            {
                logger.LogWarning(logTag, "LoadScenes  " + bundle.name);
                yield return StartCoroutine(LoadBundle(bundle));
            }

            foreach (string sceneName in sceneNames)
            {
                yield return StartCoroutine(ZenjectAsyncLoadLevel.LoadScene(sceneName, isAdditive, onPreBinding, onPostBinding));
                // Only the first scene uses the caller's isAdditive. Later scenes are added so
                // they do not replace the earlier ones.
                isAdditive = true;
                onStatusChanged.Invoke(sceneName, BundleLoadStatus.INTERVAL);
            }
            foreach (Bundle bundle in bundlestoload)
            {
                bundle.UnloadBundle(false, false);
            }
            onStatusChanged.Invoke(string.Empty, BundleLoadStatus.FINISHED);
        }

        /// <summary>
        /// Returns scene names that contain name, ignoring case, but are not equal to it. Example:
        /// "level" with keys Level, Level_es and MainLevel returns Level_es and MainLevel.
        /// </summary>
        public string[] GetLocalizedScenes(string name)
        {
            List<string> keys = new List<string>();
            foreach (string key in scenelocalizationDict.Keys)
            {
                if (key.ToLowerInvariant().Contains(name.ToLowerInvariant()) && !key.ToLowerInvariant().Equals(name.ToLowerInvariant()))
                {
                    keys.Add(key);
                }
            }
            return keys.ToArray();
        }

        public override void SMKOnDisable()
        {
        }

        private bool sceneStarted = false;

        /// <summary>
        /// Starts a scene: bundles loaded from now on go to the per-scene list. The previous list
        /// is cleared without being unloaded.
        /// </summary>
        public void InitBundlesForScene()
        {
            sceneStarted = true;
            loadedBundles.Clear();
        }

        /// <summary>
        /// Ends a scene by unloading the per-scene bundles and then every bundle that registered
        /// assets during preload. Global bundles stay loaded. The registered-asset list is kept, so
        /// it is unloaded again at each call.
        /// </summary>
        public void UnloadAssets()
        {
            sceneStarted = false;
            for (int i = 0; i < loadedBundles.Count; i++)
            {
                loadedBundles[i].UnloadBundle(true, false);
            }
            loadedBundles.Clear();

            for (int i = 0; i < bundleWithRegisteredAssets.Count; i++)
            {
                bundleWithRegisteredAssets[i].UnloadBundle(true, false);
            }
        }

        /// <summary>
        /// Filled during preload with the bundles whose prefabs a network or replay service
        /// accepted.
        /// </summary>
        List<Bundle> bundleWithRegisteredAssets = new List<Bundle>();
        /// <summary>
        /// Starts empty and is replaced by each InitBundles call with that manifest's chosen paths.
        /// </summary>
        private string[] bestBundleVariantPaths = new string[0];

        /// <summary>
        /// Before InitBundlesForScene, a bundle goes to the global list, and the second check then
        /// keeps it out of the scene list. During a scene, only bundles not already global join
        /// loadedBundles. Example: a bundle first loaded at startup is never unloaded by
        /// UnloadAssets.
        /// </summary>
        void AddLoadedBundle(Bundle bundle)
        {
            if (!sceneStarted)
            {
                if (!globalLoadedBundles.Contains(bundle))
                {
                    globalLoadedBundles.Add(bundle);
                }
            }
            if (!loadedBundles.Contains(bundle) && !globalLoadedBundles.Contains(bundle))
            {
                loadedBundles.Add(bundle);
            }
        }

        public bool UnloadBundle(string bundleName, bool clean)
        {
            // Matches by substring, so "ui" also matches "ui_common", and the first match in
            // loadedBundles wins. Global bundles are never found, so for them the method returns
            // false.
            Bundle bundle = loadedBundles.Where((b => b.name.Contains(bundleName))).FirstOrDefault();
            if (bundle != null)
            {
                bundle.UnloadBundle(clean, false);
                loadedBundles.Remove(bundle);
                return true;
            }
            return false;
        }
    }
}
