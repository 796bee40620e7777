using UnityEngine;
using System;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Log;

namespace TellaDor.Services.AssetBundleSystem
{
	/// <summary>
	/// Decides which localized bundle variants fit the current configuration.
	/// </summary>
	public class BundleLocalizator
	{
		/// <summary>
		/// Configuration.
		/// </summary>
		private IConfiguration configuration;
		/// <summary>
		/// Error resolver.
		/// </summary>
		private ErrorResolver errorresolver;

		/// <summary>
		/// Bundle localizator log
		/// </summary>
		private readonly string logTag  = typeof(BundleLocalizator).ToString();
		/// <summary>
		/// How to show logs
		/// </summary>
		protected IExtendedLogger logger = LogManager.Instance.GetLogger();
		/// <summary>
		/// Valid product selected.
		/// </summary>
		private string ValidProductChosen = string.Empty;
	
		/// <summary>
		/// Initializes a new instance of the <see cref="TellaDor.Services.AssetBundleSystem.BundleLocalizator"/> class.
		/// </summary>
		public BundleLocalizator(IConfiguration configuration, ErrorResolver errorresolver)
		{
			this.configuration = configuration;
			this.errorresolver = errorresolver;
		}

		/// <summary>
		/// Determines whether this instance is ok initial parameter.
		/// </summary>
		/// <returns><c>true</c> if this instance is initial parameter ok; otherwise, <c>false</c>.</returns>
		public bool IsOkInitialConfiguration()
		{
			//check whether the current environment is right for cero
			bool result = false;
			string[] products = null;
			string envvariable = Environment.GetEnvironmentVariable(BundleParametersKeys.EnvironmentLocalizationVariable,
			                                                        EnvironmentVariableTarget.User);

			//Compatible bundle products is optional parameter
			try
			{
				// A missing compatible-products entry is swallowed, and the check then falls back
				// to the current product alone.
				products = configuration.GetStrDomain("Configuration_Compatible_Bundle_Products");
			}
			catch{}
			//We admit the current bundle variants
			if(ObjectUtil.IsNotNull(products))
			{
				foreach(string product in products)
				{
					// The stored value must equal "country_language_product" exactly. For example,
					// country "ES", language "es" and product "X" give "es_es_x".
					if(IsOkInitialParticularConfiguration(envvariable,product))
					{
						result = true;
						break;
					}
				}
			}
			//and the current product
			result = IsOkInitialParticularConfiguration(envvariable,configuration.GetStrValue("Configuration_ProductModel"), true) ? true : result;

			//if configuration is not valid and it is required create the assetbundle localization file and check 
			//whether it makes sense
			if(!result)
			{
				// The asset bundle cache is cleared before the installation check whenever the
				// stored localization no longer matches, so stale variants are not reused.
				Caching.CleanCache();
				if(!BundleSystemCheck())
				{
					throw new AssetBundleSystemCheckException();
				}
			}


			//We set the current local
			string localvariable = configuration.Country.ToLower() + "_" + configuration.Language.ToLower() + "_"
				+ configuration.GetStrValue("Configuration_ProductModel").ToLower();
			// The user-level variable is overwritten even when the check failed, so the next run
			// compares against the current localization.
			Environment.SetEnvironmentVariable(BundleParametersKeys.EnvironmentLocalizationVariable, localvariable,
			                                   EnvironmentVariableTarget.User);
			return result;
		}

		/// <summary>
		/// Determines whether this instance is ok initial parameter.
		/// </summary>
		/// <returns><c>true</c> if this instance is initial parameter ok; otherwise, <c>false</c>.</returns>
		private bool IsOkInitialParticularConfiguration(string currentLocalization, string product, bool currentproduct = false)
		{
			//check whether the current environment is right for cero
			bool result = true;
			string localvariable = configuration.Country.ToLower() + "_" + configuration.Language.ToLower() + "_"
				+ product.ToLower();
			//We check value with current country and language
			if(!localvariable.Equals(currentLocalization))
				result = false;

			return result;
		}

		/// <summary>
		/// Approves the product.
		/// </summary>
		/// <returns><c>true</c>, if product was approved, <c>false</c> otherwise.</returns>
		/// <param name="variant">Variant.</param>
		/// <param name="bundlename">Bundlename.</param>
		/// <param name="bundlesnames">Bundlesnames.</param>
		public bool ApproveVariant(string variant, string completebundlename, string[] bundlesnames)
		{
			// we Approve the bundle enough with only one coincidence.
			if(!string.IsNullOrEmpty(variant))
			{
				string[] localization = variant.Split('_');
				// Each segment of "country_language_product" may be empty, equal to the configured
				// value, or equal to DoeToken. For example, with country "es", the variant
				// "fr_en_x" is rejected here.
				if(localization.Length >= 1 && !string.IsNullOrEmpty(localization[0])
				   && !localization[0].ToLower().Equals(configuration.Country.ToLower())
				   && !localization[0].ToLower().Equals(BundleParametersKeys.DoeToken))
				{
					return false;
				}
				if(localization.Length >= 2 && !string.IsNullOrEmpty(localization[1])
				   && !localization[1].ToLower().Equals(configuration.Language.ToLower().ToLower())
				   && !localization[1].ToLower().Equals(BundleParametersKeys.DoeToken))
				{
					return false;
				}
				// The product segment also accepts compatible products, through ApproveProduct.
				if(localization.Length >= 3 && !string.IsNullOrEmpty(localization[2]) && !ApproveProduct(localization[2])
				   && !localization[2].ToLower().Equals(BundleParametersKeys.DoeToken))
				{
					return false;
				}

				//Hot fix for bundles with the same name and different variants.
				//As the assetbundles are downloaded all from the "same" device, the ones with no match product are not downloaded.
				if(localization.Length >= 3 && !string.IsNullOrEmpty(localization[2]))
				{
					// Everything before the first '.' in the bundle name is treated as the base
					// name, and the variant follows after the dot.
					string namenovariant = completebundlename.Split('.')[0]; //We look for all the bundle names and for the variants
				// A variant that passed the checks above is still dropped when a more specific
				// sibling exists for the mismatched product, country or language. Because && binds
				// tighter than ||, each mismatch is paired only with its own existence check.
				if(!localization[2].ToLower().Equals(configuration.GetStrValue("Configuration_ProductModel").ToLower())
					&& ExistsBundleForProduct(namenovariant, bundlesnames)
					|| !localization[0].ToLower().Equals(configuration.Country.ToLower())
					&& ExistsBundleForCountry(namenovariant, bundlesnames)
					|| !localization[1].ToLower().Equals(configuration.Language.ToLower())
					&& ExistsBundleForLanguage(namenovariant, bundlesnames))
				{
					((ILogger)logger).Log("BundleLocalizator: Bundle " + namenovariant + "."
					              + variant + " is not going to be loaded. It is incompatible with" +
					              " the current bundle structure and localization.");
					return false;
				}
			}
			}
			return true;
		}
		
		/// <summary>
		/// Approves the product.
		/// </summary>
		/// <returns><c>true</c>, if product was approved, <c>false</c> otherwise.</returns>
		/// <param name="product">Product.</param>
		private bool ApproveProduct(string product)
		{
			string[] validproducts = null;
			if(configuration.GetStrValue("Configuration_ProductModel").ToLower().Equals(product.ToLower()))
				return true;
			//Compatible bundle products is optional parameter
			try
			{
				validproducts = configuration.GetStrDomain("Configuration_Compatible_Bundle_Products");
			}
			catch{}

			//We admit the current product and the one chosen for the bundles
			if(ObjectUtil.IsNotNull(validproducts) && string.IsNullOrEmpty(ValidProductChosen))
			{
				foreach(string validproduct in validproducts)
				{
					if(validproduct.ToLower().Equals(product.ToLower()))
					{
						ValidProductChosen = validproduct.ToLower();
						return true;
					}
				}
			}
			else if(!string.IsNullOrEmpty(ValidProductChosen) && product.ToLower().Equals(ValidProductChosen))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Launchs the bundle check.
		/// </summary>
		/// <returns>Is it a healthy installation</returns>
		public bool BundleSystemCheck()
		{
			float seconds = Time.time;
			((ILogger)logger).Log(logTag, ">>>>>>>>>Starts Bundle Service systemCheck<<<<<<<<<");
			// The web service runs synchronously, so the calling frame is blocked until the check
			// returns.
			WS systemCheckWS = new SystemCheck10WS(configuration, errorresolver);
			WSResult result = systemCheckWS.SynchronousExecution();
			// A return code of 0 is success and 1 is logged but still accepted. Only codes of 2
			// and above count as a wrong installation.
			if(result.GetReturnCode() > 0)
			{
				((ILogger)logger).LogError("Bundle Service SystemCheck.result:" + result.GetReturnCode()
				               + ", SystemCheck.message" + result.GetErrorMessage() , "ERROR de systemCheck ");
				if(result.GetReturnCode() > 1)
				{
					//ERROR
					((ILogger)logger).Log("Bundle Service SystemCheck: Wrong installation");
					return false;
				}
			}
			else
			{
				((ILogger)logger).Log(logTag, "Bundle Service. Operation ValidateAction successfull");
			}

			((ILogger)logger).Log(">>>>>>>>>Ends systemCheck (the process took " + (Time.time-seconds) + " seconds)");
			return true;
		}

		/// <summary>
		/// Determines whether bundle exists for the product.
		/// </summary>
		/// <returns><c>true</c> if this instance exists bundle for product the specified name names; otherwise, <c>false</c>.</returns>
		/// <param name="name">Name.</param>
		/// <param name="names">Names.</param>
		private bool ExistsBundleForProduct(string name, string[] names)
		{
			// These are the four variants that carry the configured product, with country and
			// language each either DoeToken or the configured value.
			string varianttype1 = name + "." + BundleParametersKeys.DoeToken + '_' + BundleParametersKeys.DoeToken + '_'
				+ configuration.GetStrValue("Configuration_ProductModel").ToLower();
			string varianttype2 = name + "." + BundleParametersKeys.DoeToken + '_' + configuration.Language.ToLower() + '_'
				+ configuration.GetStrValue("Configuration_ProductModel").ToLower();
			string varianttype3 = name + "." + configuration.Country.ToLower() + '_' + BundleParametersKeys.DoeToken + '_'
				+ configuration.GetStrValue("Configuration_ProductModel").ToLower();
			string varianttype4 = name + "." + configuration.Country.ToLower() + '_' + configuration.Language.ToLower() + '_'
				+ configuration.GetStrValue("Configuration_ProductModel").ToLower();
			
			foreach(string specificname in names)
			{
				// Contains is used rather than equality, so full bundle names that carry extra
				// text around the variant still match.
				if(specificname.Contains(varianttype1) || specificname.Contains(varianttype2) || specificname.Contains(varianttype3) 
				   || specificname.Contains(varianttype4))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Determines whether bundle exists for the country.
		/// </summary>
		/// <returns><c>true</c> if this instance exists bundle for country the specified name names; otherwise, <c>false</c>.</returns>
		/// <param name="name">Name.</param>
		/// <param name="names">Names.</param>
		private bool ExistsBundleForCountry(string name, string[] names)
		{
			// These are the variants that carry the configured country, with language and product
			// each either DoeToken or the configured value.
			string varianttype1 = name + "." + configuration.Country.ToLower() + '_' + BundleParametersKeys.DoeToken + '_'
				+ BundleParametersKeys.DoeToken;
			string varianttype2 = name + "." + configuration.Country.ToLower() + '_' + configuration.Language.ToLower() + '_'
				+ BundleParametersKeys.DoeToken;
			string varianttype3 = name + "." + configuration.Country.ToLower() + '_' + BundleParametersKeys.DoeToken + '_'
				+ configuration.GetStrValue("Configuration_ProductModel").ToLower();
			string varianttype4 = name + "." + configuration.Country.ToLower() + '_' + configuration.Language.ToLower() + '_'
				+ configuration.GetStrValue("Configuration_ProductModel").ToLower();
			
			foreach(string specificname in names)
			{
				if(specificname.Contains(varianttype1) || specificname.Contains(varianttype2) || specificname.Contains(varianttype3) 
				   || specificname.Contains(varianttype4))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Determines whether bundle exists for the language.
		/// </summary>
		/// <returns><c>true</c> if this instance exists bundle for language the specified name names; otherwise, <c>false</c>.</returns>
		/// <param name="name">Name.</param>
		/// <param name="names">Names.</param>
		private bool ExistsBundleForLanguage(string name, string[] names)
		{
			// These are the variants that carry the configured language, with country and product
			// each either DoeToken or the configured value.
			string varianttype1 = name + "." + configuration.Country.ToLower() + '_' + configuration.Language.ToLower() + '_'
				+ BundleParametersKeys.DoeToken;
			string varianttype2 = name + "." + BundleParametersKeys.DoeToken + '_' + configuration.Language.ToLower() + '_'
				+ BundleParametersKeys.DoeToken;
			string varianttype3 = name + "." + configuration.Country.ToLower() + '_' + configuration.Language.ToLower() + '_'
				+ configuration.GetStrValue("Configuration_ProductModel").ToLower();
			string varianttype4 = name + "." + BundleParametersKeys.DoeToken + '_' + configuration.Language.ToLower() + '_'
				+ configuration.GetStrValue("Configuration_ProductModel").ToLower();
			
			foreach(string specificname in names)
			{
				if(specificname.Contains(varianttype1) || specificname.Contains(varianttype2) || specificname.Contains(varianttype3) 
				   || specificname.Contains(varianttype4))
				{
					return true;
				}
			}
			
			return false;
		}
	}

	/// <summary>
	/// Asset bundle system check exception.
	/// </summary>
	public class AssetBundleSystemCheckException : Exception
	{
		public AssetBundleSystemCheckException()
		{
		}
		
		public AssetBundleSystemCheckException(string message)
			: base(message)
		{
		}
		
		public AssetBundleSystemCheckException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
