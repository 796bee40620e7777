using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using TellaDor.Log;
using UnityEngine;

namespace TellaDor.Services.AssetBundleSystem
{
	/// <summary>
	/// A manifest of bundles, a plain XML file:
	///   &lt;manifest version="20261213" translatedVersion="20261213.1-ES_es"&gt;
	///     &lt;bundle name="sounds.xx_es_st" hash="a1"&gt;&lt;dependency&gt;common&lt;/dependency&gt;&lt;/bundle&gt;
	///   &lt;/manifest&gt;
	/// Each bundle is a folder of that name beside it. The version is a number (higher is newer)
	/// and its text form; the cache of a manifest whose version rose since it was last seen is
	/// deprecated.
	/// </summary>
	public class ManifestBundle
	{
		private const string VERSION_KEY = "BundleManifestVersion_";

		private static readonly string logTag = "BundleSystem.ManifestBundle";
		private readonly IExtendedLogger logger = LogManager.Instance.GetLogger();

		private XmlDocument document;

		public readonly string path;
		public readonly string name;

		public bool ManifestError { get; private set; }

		public int manifestversion { get; private set; }
		public string manifesttraslatedversion { get; private set; }

		/// <summary>
		/// The bundles' complete names (name.variant), their hashes and their dependencies (complete
		/// names); set by LoadManifest.
		/// </summary>
		public string[] bundlenames { get; private set; }
		public Dictionary<string, string> bundleHashes { get; private set; }
		public Dictionary<string, string[]> bundleDependencies { get; private set; }

		/// <summary>
		/// A manifest whose file does not exist is in error. preloaded: kept for the bundles' form.
		/// </summary>
		public ManifestBundle(string path, bool preloaded)
		{
			this.path = path;
			name = Path.GetFileNameWithoutExtension(path);
			ManifestError = !File.Exists(path);
			if (ManifestError)
			{
				logger.LogError(logTag, "Manifest not found " + path);
			}
		}

		/// <summary>
		/// Reads the manifest's file in the next frame; a file that is not XML puts it in error.
		/// </summary>
		public IEnumerator LoadBundle(bool toMapNames)
		{
			yield return null;
			try
			{
				document = new XmlDocument { XmlResolver = null };
				document.Load(path);
			}
			catch (System.Exception exception)
			{
				logger.LogError(logTag, "Manifest " + path + " cannot be read: " + exception.Message);
				document = null;
				ManifestError = true;
			}
		}

		public void obtainversion()
		{
			var version = new XmlDocument { XmlResolver = null };
			version.Load(path);
			int number;
			int.TryParse(version.DocumentElement.GetAttribute("version"), out number);
			manifestversion = number;
			manifesttraslatedversion = version.DocumentElement.GetAttribute("translatedVersion");
		}

		/// <summary>
		/// True when the version last seen for this manifest is older than its own; the manifest's
		/// version is then the one seen.
		/// </summary>
		public bool IsABundleDeprecatedVersion()
		{
			int seen = PlayerPrefs.GetInt(VERSION_KEY + name, manifestversion);
			PlayerPrefs.SetInt(VERSION_KEY + name, manifestversion);
			return seen < manifestversion;
		}

		public void LoadManifest()
		{
			if (document == null)
			{
				return;
			}

			var names = new List<string>();
			bundleHashes = new Dictionary<string, string>();
			bundleDependencies = new Dictionary<string, string[]>();
			foreach (XmlElement bundle in document.DocumentElement.GetElementsByTagName("bundle"))
			{
				string bundleName = bundle.GetAttribute("name");
				names.Add(bundleName);
				bundleHashes[bundleName] = bundle.GetAttribute("hash");
				var dependencies = new List<string>();
				foreach (XmlElement dependency in bundle.GetElementsByTagName("dependency"))
				{
					dependencies.Add(dependency.InnerText.Trim());
				}
				bundleDependencies[bundleName] = dependencies.ToArray();
			}
			bundlenames = names.ToArray();
		}
	}
}
