/*
 * Counts registered service instances per concrete type, shared by every MonoService that receives
 * it. AddInstance increments and returns the new count, so a second instance of one type sees 2.
 * Dispose empties and drops the table, after which any further call throws NullReferenceException.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace TellaDor.Services
{
	public class ServiceHelper : IDisposable
	{
		private Dictionary <Type, int> InstanceCounter;

		public ServiceHelper()
		{
			// The capacity is only an initial size; more types can still be added.
			InstanceCounter = new Dictionary<Type, int> ( ServicesInitializationList.SceneInitializationOrder.Count );
		}

		public int AddInstance ( IService service )
		{
			InstanceCounter[service.GetType()] = GetInstanceCounter(service) + 1;
			return InstanceCounter[service.GetType()];
		}


		public bool HasBeenInstancedPreviously ( IService service )
		{
			return GetInstanceCounter(service) > 1;
		}


		public int GetInstanceCounter ( IService service )
		{
			int count;
			return InstanceCounter.TryGetValue(service.GetType(), out count) ? count : 0;
		}


		public void Dispose()
		{
			InstanceCounter.Clear();
			InstanceCounter = null;
		}
	}
}
