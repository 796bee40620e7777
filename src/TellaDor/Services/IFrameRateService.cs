using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Comprueba en cada frame el frameRate acutal y aplica la optimización de recursos con el renderer asociado
    /// </summary>
    public interface IFrameRateService : ISceneService
    {
        /// <summary>
        /// Subscribe a una cámara para optimizar el tiempo de proceso y calidad del renderizado entre
        /// los valores máximo y mínimos de FPS indicados. El renderer asociado a la camara debe ser pasado
        /// para activarse o desactivarse para contener los FPS dentro de los valores indicados
        /// </summary>
        void SubscribeCamera(Camera camera, float minFPS, float maxFPS, Renderer rearviewRenderer);
    }
}
