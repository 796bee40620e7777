/*
 * Serializable kinds of texture mask property, from Integer at zero to Boolean at four.
 */
namespace AwesomeTechnologies.Vegetation
{
    using System;

    [Serializable]
    public enum TextureMaskPropertyType
    {
        Integer,
        Float,
        RgbaSelector,
        ColorSelector,
        Boolean
    }
}
