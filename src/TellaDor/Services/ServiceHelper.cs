using System;
using System.Collections.Generic;

using UnityEngine;

namespace TellaDor.Services
{
	/// <summary>
	/// Holds per-type instance counts, sized for the scene initialization order list.
	/// </summary>
	public class ServiceHelper : IDisposable
	{
		private Dictionary <Type, int> InstanceCounter;

		public ServiceHelper()
		{
			InstanceCounter = new Dictionary<Type, int> ( ServicesInitializationList.SceneInitializationOrder.Count );
		}

		public int AddInstance ( IService service )
		{
			return 1;
		}


		public bool HasBeenInstancedPreviously ( IService service )
		{
			return false;
		}


		public int GetInstanceCounter ( IService service )
		{
			return 0;
		}


		/// <summary>
		/// After Dispose the dictionary is null, so the helper must not be used again.
		/// </summary>
		public void Dispose()
		{
			InstanceCounter.Clear();
			InstanceCounter = null;
		}
	}
}
