// Stand-in for Vehicle Physics Pro's VehiclePhysics.VPStandardInput: the package's own input component
// (the project turns it off and writes the inputs itself); reads no device.
namespace VehiclePhysics
{
    public class VPStandardInput : VehicleBehaviour
    {
    }
}
