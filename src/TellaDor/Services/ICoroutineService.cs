using MovementEffects;
using System.Collections.Generic;

namespace TellaDor.Services
{
    /// <summary>
    /// Permite ejecutar coruoutines en el scope global de la aplicacion fuera de la jeraraquía de los
    /// MonoBehaviour
    /// </summary>
    public interface ICoroutineService : IGlobalService
    {
        /// <summary>
        /// Lanza una corrutina pasada por parámetro
        /// </summary>
        IEnumerator<float> StartCoroutine(object obj, IEnumerator<float> coroutine);

        /// <summary>
        /// Lanza una corrutina pasada por parámetro con valor de espera y segmento
        /// </summary>
        IEnumerator<float> StartCoroutine(object obj, IEnumerator<float> coroutine, Segment segment);

        /// <summary>
        /// Para una corrutina que se ha pre-lanzado
        /// </summary>
        void StopCoroutine(object obj, IEnumerator<float> coroutine);

        /// <summary>
        /// Me lanza un delegado con acción que me devuelve una acción pasados unos segundos.
        /// </summary>
        void CallDelayed(float delay, System.Action action);

        /// <summary>
        /// Para una corrutina para un determinado objeto desde donde se ha lanzado
        /// </summary>
        void StopAllCoroutines(object obj);
    }
}
