/*
 * Describes a load panel for either a loader or a dumper. Vehicle records which one, and each
 * vehicle type has its own serializable group of cargo percent and tonnage readouts.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace TellaDor.HUD{
    public class HDES_IG_LoadPanel : AbstractHComponentDescriptor {

		public enum VehicleType{IsLoader, IsDumper};

		/// <summary>
		/// Both panel structs stay serialized whatever Vehicle is set to.
		/// </summary>
		public VehicleType Vehicle;

		[Serializable]
		public struct DumperIGPanel{
			public Percent DumperCargoPercent;
			public TonsCargo MaterialUnloadedOnCrusher;	
		}
        
		[Serializable]
		public struct LoaderIGPanel{
			public Percent LoaderCargoPercent;
			public TonsCargo SandUnloadedOnDumper;
			public TonsCargo RocksUnloadedOnDumper;
			public TonsCargo SandUnloadedOnGround;
			public TonsCargo RocksUnloadedOnGround;
		}

		public LoaderIGPanel LoaderInGamePanel;
		public DumperIGPanel DumperInGamePanel;
    }
}
