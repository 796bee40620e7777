// Stand-in for Vehicle Physics Pro's VehiclePhysics.Gearbox: the kinds of gearbox and the positions of
// an automatic one.
namespace VehiclePhysics
{
    public class Gearbox
    {
        public enum Type
        {
            Manual,
            Automatic,
        }

        public enum AutomaticGear
        {
            P,
            R,
            N,
            D,
        }
    }
}
