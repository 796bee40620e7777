/*
 * A Unity component that holds one UserData, can keep its object alive across scene loads, and
 * creates an empty UserData when reset in the editor.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace VehicleDatabase.DataModel
{
	[DisallowMultipleComponent]
	public sealed class DataModelManager : MonoBehaviour
	{
		[FormerlySerializedAs("userData")] 
		public UserData userData;
		public bool dontDestroyOnLoad = true;

		private void Awake()
		{
			if (dontDestroyOnLoad)
			{
				DontDestroyOnLoad(this);
			}
		}

		private void Reset()
		{
			if (userData == null)
			{
				userData = new UserData();
			}
		}
	}
}
