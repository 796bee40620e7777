using UnityEngine;
using Zenject;
using TellaDor.ZMS;
using TellaDor.Configuration;

namespace TellaDor.Exceptions
{
    /// <summary>
    /// Single entry point for reporting errors; the codes listed below stop the program.
    /// </summary>
    public interface IErrorHandler
    {
        /// <summary>
        /// 
        /// <br>Errores clave para no dejar continuar el programa:</br>
        /// <br> Código 777</br>
        /// <br> Clave que tiene código 77777777.</br>
        /// <br> Código 444</br>
        /// <br> Instructor never logged</br>
        /// <br> Fecha expiration product.</br>
        /// 
        /// </summary>
        /// <param name="errGroup">Número de error, Category</param>
        /// <param name="errCode">Subnúmero o detalle de error</param>
        /// <param name="exceptionMessage">Detalle de error, Description</param>
        void RaiseError(int errGroup, int errCode, string exceptionMessage);
    }
}
