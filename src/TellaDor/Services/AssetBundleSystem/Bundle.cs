using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TellaDor.Log;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TellaDor.Services.AssetBundleSystem
{
	/// <summary>
	/// One bundle of a manifest: a folder named after the bundle and its variant
	/// ("name.variant") beside the manifest, under the data's Resources. Its files are its assets
	/// (prefabs and other definitions), its ".unity" files name its scenes. Loading it reads its
	/// contents; its assets load as resources of its folder.
	/// </summary>
	public class Bundle
	{
		private const string SCENE_EXTENSION = ".unity";

		private static readonly string logTag = "BundleSystem.Bundle";
		private readonly IExtendedLogger logger = LogManager.Instance.GetLogger();

		public readonly string name;
		public readonly string variant;
		public readonly string hash;
		public readonly string folder;

		/// <summary>
		/// Set by the manager from the manifest: the bundles this one needs loaded first.
		/// </summary>
		public Bundle[] dependentBundles = new Bundle[0];
		public bool addedDependencies = false;

		public bool loading { get; private set; }
		public bool loaded { get; private set; }

		/// <summary>
		/// The assets' paths within the bundle, lower case ("assets/sounds/motoraudio.prefab"), and
		/// its scenes' ("Assets/Cityland.unity"); read when the bundle loads.
		/// </summary>
		public string[] assetnames { get; private set; }
		public string[] scenepaths { get; private set; }

		/// <summary>
		/// preloaded: the manifest is read before its bundles; kept for the same form as the bundles.
		/// </summary>
		public Bundle(string name, string variant, string manifestPath, string hash, bool preloaded)
		{
			this.name = name;
			this.variant = variant;
			this.hash = hash;
			folder = Path.Combine(Path.GetDirectoryName(manifestPath), completename);
		}

		/// <summary>
		/// The bundle's name with its variant, as the manifest lists it.
		/// </summary>
		public string completename
		{
			get { return string.IsNullOrEmpty(variant) ? name : name + "." + variant; }
		}

		/// <summary>
		/// Reads the bundle's contents in the next frame, as a download would end; a bundle already
		/// loaded stays as it is. toMapNames: loaded to map its names only.
		/// </summary>
		public IEnumerator LoadBundle(bool toMapNames)
		{
			if (loaded)
			{
				yield break;
			}
			loading = true;
			yield return null;

			if (!Directory.Exists(folder))
			{
				logger.LogError(logTag, "Bundle " + completename + " not found at " + folder);
				loading = false;
				yield break;
			}

			string[] files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
				.Select(file => "Assets/" + Path.GetRelativePath(folder, file).Replace('\\', '/'))
				.OrderBy(file => file, StringComparer.Ordinal)
				.ToArray();
			assetnames = files.Where(file => !file.EndsWith(SCENE_EXTENSION)).Select(file => file.ToLowerInvariant()).ToArray();
			scenepaths = files.Where(file => file.EndsWith(SCENE_EXTENSION)).ToArray();
			loaded = true;
			loading = false;
		}

		/// <summary>
		/// unloadAllLoadedObjects and mapped are kept as the callers give them: assets are shared
		/// resources, so nothing loaded is destroyed.
		/// </summary>
		public void UnloadBundle(bool unloadAllLoadedObjects, bool mapped)
		{
			loaded = false;
		}

		public bool IsTheAssetPresent(string assetName)
		{
			return FindAssetPath(assetName) != null;
		}

		/// <summary>
		/// An asset by its file name ("motoraudio.prefab") or its path in the bundle; null when the
		/// bundle is not loaded or has no such asset.
		/// </summary>
		public Object LoadAsset(string assetName)
		{
			string assetPath = FindAssetPath(assetName);
			if (assetPath == null)
			{
				return null;
			}
			return Resources.Load(ResourcesFolder() + "/" + Path.ChangeExtension(assetPath.Substring("assets/".Length), null));
		}

		public Object[] LoadAssets(string[] assetNames)
		{
			return assetNames.Select(LoadAsset).Where(asset => asset != null).ToArray();
		}

		public Object[] LoadAllTheAssets()
		{
			return loaded ? LoadAssets(assetnames) : new Object[0];
		}

		private string FindAssetPath(string assetName)
		{
			if (!loaded || string.IsNullOrEmpty(assetName))
			{
				return null;
			}
			string lowerName = assetName.ToLowerInvariant();
			return assetnames.FirstOrDefault(path => path == lowerName || path.EndsWith("/" + lowerName));
		}

		/// <summary>
		/// The bundle's folder relative to the data's Resources folder.
		/// </summary>
		private string ResourcesFolder()
		{
			string resources = Path.GetFullPath(Path.Combine(Application.dataPath, "Resources"));
			return Path.GetRelativePath(resources, Path.GetFullPath(folder)).Replace('\\', '/');
		}
	}
}
