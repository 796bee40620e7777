namespace TellaDor.HUD
{
    /// <summary>
    /// Contrato Collaborator para cualquier componente que pueda guardar parámetros,
    /// inputs de texto, selecciones 8clickables), etc.
    /// </summary>
    public interface ICanStoreParameters
    {
        /// <summary>
        /// Keeps values typed or chosen by the user under paramID so they can be read back later.
        /// </summary>
        void StoreParameter(string paramID, string paramValue);
        /// <summary>
        /// Reads back the value stored with StoreParameter.
        /// </summary>
        string GetParameter(string paramID);
    }
}
