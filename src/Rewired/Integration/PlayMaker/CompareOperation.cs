/*
 * Comparison operators: None at zero, then six relations from LessThan to GreaterThan.
 */
namespace Rewired.Integration.PlayMaker
{
    public enum CompareOperation
    {
        None,
        LessThan,
        LessThanOrEqualTo,
        EqualTo,
        NotEqualTo,
        GreaterThanOrEqualTo,
        GreaterThan
    }
}
