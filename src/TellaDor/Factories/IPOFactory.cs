namespace TellaDor.Factories
{
    /// <summary>
    /// Creates plain objects from named templates.
    /// </summary>
    public interface IPOFactory
    {
        /// <summary>
        /// Crea un objeto desde un template, error si no existe.
        /// </summary>
        T Instantiate<T>(string type);
    }
}
