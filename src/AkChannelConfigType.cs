/*
 * Lists three channel configuration kinds: anonymous, standard and ambisonic.
 */
using UnityEngine;



public enum AkChannelConfigType : int
{
	AK_ChannelConfigType_Anonymous = 0,
	AK_ChannelConfigType_Standard = 1,
	AK_ChannelConfigType_Ambisonic = 2,
}
