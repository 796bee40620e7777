namespace TellaDor.Services
{
    /// <summary>
    /// Interface for export variables that must be visible out of Zenject
    /// </summary>
    public interface IExposable
    {
        /// <summary>
        /// Retrieves current class variables namnes that are exposed to the world
        /// </summary>
        string[] GetExposedVariablesNames();
        /// <summary>
        /// Getter for retrieves current value for a determinated variable name
        /// </summary>
        T GetVariableValue<T>(string name);
    }
}
