/*
 * Gear preselection contract. PreselectGear takes a delta, not a gear number, and a block switch
 * is included.
 */
namespace VehicleDynamics
{
    public interface IGearPreselector
    {
        int PreselectedGear { get; }

        bool HasPreselectedGear { get; }

        void PreselectNeutral();

        void ResetPreseletedGear();

        void PreselectGear(int delta);

        void SetBlocked(bool isBlocked);
    }
}
