/*
 * Lean contract whose single LeanInput can be both read and written.
 */
namespace VehicleDynamics
{
    public interface IMotorcycleLean
    {
        float LeanInput { get; set; }
    }
}
