// Stand-in for Vehicle Physics Pro's VPVehicleController (global, where its callers find it): the
// vehicle component of a car or trailer; a VehiclePhysics.VehicleBase with nothing more.
public class VPVehicleController : VehiclePhysics.VehicleBase
{
}
