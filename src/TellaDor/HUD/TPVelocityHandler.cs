/*
 * Truck panel handler that drives the velocity needle, read from the HDES_TP_Velocity descriptor,
 * with the data bus velocity value.
 */
using TellaDor.Services;

namespace TellaDor.HUD
{
    public class TPVelocityHandler : TruckPanelHandler
    {
        HDES_TP_Velocity _descVelocity;

        public TPVelocityHandler() { }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descVelocity = GetComponent<HDES_TP_Velocity>();
            base.InitializeComponent(screen, descriptor);
            RegisterNeedle(_descVelocity.VelocityNeedle, () => { return NeedleValueFor(DataBusKey.Velocity); });
        }
    }
}
