// Stand-in for the minimap package's item description (bl_MMItemInfo): the serialised data of one map
// icon (where, what it follows, size, colour, icon, whether it turns).
using System;
using UnityEngine;

[Serializable]
public class bl_MMItemInfo
{
    public Vector3 Position;
    public Transform Target;
    public float Size;
    public Color Color;
    public bool IsStatic;
    public Sprite Sprite;
}
