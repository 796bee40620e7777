using TellaDor.Services;

namespace TellaDor.Services
{
    /// <summary>
    /// Evento que representa un hecho ocurrido o pintado en un determinado momento
    /// de la simulación y asociado a diferentes tipos de objetos en la escena
    /// (Objetos 3D, GUI, tráfico, geometría, vehículo conducido, etc)
    /// </summary>
    public interface IDrivingEvent : IPersistent
    { 
        /// <summary>
        /// Simulation time at which the event happened.
        /// </summary>
        float TimeStamp { get; }

        /// <summary>
        /// Text that describes the event.
        /// </summary>
        string Description { get; }
    }
}
