/*
 * Holds the dump axis transform and an optional telescopic cylinder rig for a dumper machine.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class DumperDescriptor : MachineryDescriptor
{
    [NotNull] public Transform dumpAxis;
    public TelescopicCylinder telescopicCylinder;
}
