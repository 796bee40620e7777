using TellaDor.Services;
using System;

namespace TellaDor.Services
{
    /// <summary>
    /// Scene cache of values received over the WebSocket, with write and change callbacks. Write
    /// callbacks run on every write, change callbacks only when the value differs. A callback must
    /// be removed with the same delegate it was added with. Use TryRead when a key may be missing.
    /// </summary>
    public interface IDataBusService : ISceneService
    {

        /// <summary>
        /// Lee como DataBusObject de la cache del servicio por clave String
        /// </summary>
        /// <param name="id">DataBusKey key</param>
        DataBusObject Read(DataBusKey id);

        /// <summary>
        /// Lee a segun el tipo deseado de la cache del servicio por clave String
        /// </summary>
        /// <typeparam name="T">Tipo</typeparam>
        /// <param name="id">DataBusKey key</param>
        T Read<T>(DataBusKey id);

        /// <summary>
        /// "Intenta" leer un dato en la cache del servicio.
        /// </summary>
        /// <param name="id">DataBusKey key</param>
        /// <param name="data">DataBusObject data</param>
        /// <returns>True o Falso según haya encontrado o no valor en la cache.</returns>
        bool TryRead(DataBusKey id, out DataBusObject data);

        /// <summary>
        /// "Intenta" leer un dato en la cache del servicio.
        /// </summary>
        /// <param name="id">DataBusKey key</param>
        /// <param name="data">DataBusObject data</param>
        /// <returns>True o Falso según haya encontrado o no valor en la cache.</returns>
        bool TryRead<T>(DataBusKey id, out T data);

        /// <summary>
        /// "Intenta" leer un dato en la cache del servicio
        /// haciendo cast a DataBusObject
        /// </summary>
        bool TryRead(string key, out DataBusObject data);

        /// <summary>
        /// Suscribe a un callback una acción que se ejecutará cuando le lleguen datos
        /// desde el WebSocket.
        /// </summary>
        /// <param name="id">DataBusKey key</param>
        /// <param name="callback">System.Action<DataBusObject></param>
        void SubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> callback);

        /// <summary>
        /// Desuscribe a un callback una acción que se ejecutará cuando le lleguen datos
        /// desde el WebSocket.
        /// </summary>
        /// <param name="id">DataBusKey key</param>
        /// <param name="callback">System.Action<DataBusObject></param>
        void UnsubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> callback);

        /// <summary>
        /// Suscribe a un callback una acción que se ejecutará cuando le lleguen datos
        /// desde el WebSocket y sólo si estos son diferentes a los que ya existían.
        /// </summary>
        /// <param name="id">DataBusKey key</param>
        /// <param name="callback">System.Action<DataBusObject></param>
        void SubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> callback);

        /// <summary>
        /// Desuscribe a un callback una acción que se ejecutará cuando le lleguen datos
        /// desde el WebSocket y sólo si estos son diferentes a los que ya existían.
        /// </summary>
        /// <param name="id">DataBusKey key</param>
        /// <param name="callback">System.Action<DataBusObject></param>
        void UnsubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> callback);

        /// <summary>
        /// Escribe un valor en la cache a través de cualquier objeto.
        /// </summary>
        /// <param name="id">DataBusKey key</param>
        /// <param name="data">object data</param>
        void Write(DataBusKey id, object data);
    }
}
