using System;
using System.Collections.Generic;

namespace TellaDor.Services
{
	/// <summary>
	/// The order in which the scene services of the running product initialise, as its product
	/// configuration gives it; empty until a configuration is known.
	/// </summary>
	public static class ServicesInitializationList
	{
		public static List<Type> SceneInitializationOrder
		{
			get
			{
				return SMKMonoInstaller.Configuration != null ? SMKMonoInstaller.Configuration.ProductModel.SceneInitializationOrder : new List<Type>();
			}
		}
	}
}
