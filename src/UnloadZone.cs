/*
 * Unload destinations Sand, Rocks, Crusher and two dumper kinds, numbered zero to four.
 */
using UnityEngine;

public enum UnloadZone
{
	Sand,
	Rocks,
	Crusher,
	SandDumper,
	RockDumper
}
