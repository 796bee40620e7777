/*
 * Four fill rules; even-odd is zero and so the default value.
 */
namespace AwesomeTechnologies.External.ClipperLib
{
    public enum PolyFillType { pftEvenOdd, pftNonZero, pftPositive, pftNegative };
};
