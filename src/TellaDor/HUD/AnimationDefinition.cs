using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// The values are stored in animation definitions, so keep the numbers.
    /// </summary>
    public enum ANIM_PLAYBACK_MODE
    {
        PLAY_AND_STOP=0,
        PLAY_LOOP=1,
        PLAY_AND_REVERSE = 2
    }



    /// <summary>
    /// Modelo de datos para las animaciones basadas en Sprite vía código.
    /// </summary>
    public interface IAnimDefinition
    {
        /// <summary>
        /// The frames are the sprites spritePrefix+minValue through spritePrefix+maxValue in the
        /// named atlas.
        /// </summary>
        string atlas { get; }
        string spritePrefix { get; }
        /// <summary>
        /// For example, min 1 and max 4 give four frames.
        /// </summary>
        int minValue { get; }
        int maxValue { get; }
        ANIM_PLAYBACK_MODE playbackType { get; }
        /// <summary>
        /// At 0.1 seconds per frame, four frames play in 0.4 seconds.
        /// </summary>
        float frameSeconds { get; } //Tiempo que tarda el sprite en presetnarse en pantalla
    }

}
