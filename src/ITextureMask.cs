/*
 * Contract that describes a texture mask by its System.Type, its type name and its type id.
 */
using System;
using UnityEngine;


public interface ITextureMask
{
    System.Type GetMaskType();
    string GetMaskTypeName();
    string GetTextureMaskTypeId();
}
