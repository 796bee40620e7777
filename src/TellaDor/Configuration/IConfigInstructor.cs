/*
 * Read-only instructor vehicle settings: a name string, a billboard and a transmission type.
 */
namespace TellaDor.Configuration
{
    public interface IConfigInstructor{
        string ProductInstructorVehicle { get; }
        InstructorBillboard ProductInstVehicleBillboard { get; }
        TransmissionType ProductInstVehicleTransmission { get; }
    }
}
