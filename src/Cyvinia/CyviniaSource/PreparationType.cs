using Cyvinia.CyviniaSource;

namespace Cyvinia.CyviniaSource
{
    /// <summary>
    /// specify the preparation type
    /// </summary>
    public enum PreparationType
    {
        /// <summary>
        /// prepare to load the audio data
        /// </summary>
        Preparation_Load = 0,

        /// <summary>
        /// prepare to unload the audio data
        /// </summary>
        Preparation_Unload,

        /// <summary>
        /// prepare to load and decode the audio data
        /// </summary>
        Preparation_LoadAndDecode
    }
}
