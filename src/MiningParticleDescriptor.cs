/*
 * Tags a ParticleSystem with the group MiningParticleController plays it in.
 */
using UnityEngine;

public class MiningParticleDescriptor : MonoBehaviour {
	public ParticleSystem ParticleEmmiter;
	public TMiningParticleSystem ParticleEmmiterType;
}
