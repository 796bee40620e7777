namespace TellaDor.Services.AssetBundleSystem
{
	/// <summary>
	/// Names the bundle system shares: the user environment variable that keeps the localisation
	/// (country_language_product) the bundles were last cached for, and the token that stands for
	/// any value in a variant's part.
	/// </summary>
	public static class BundleParametersKeys
	{
		public const string EnvironmentLocalizationVariable = "SMK_BUNDLE_LOCALIZATION";

		/// <summary>
		/// "xx" in a variant, e.g. "xx_es_st": any country.
		/// </summary>
		public const string DoeToken = "xx";
	}
}
