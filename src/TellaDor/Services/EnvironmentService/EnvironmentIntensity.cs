using System.Collections.Generic;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Works out the current intensity of the environment configuration. Only the weathers that
    /// fall from the sky have one (LOW to HIGH); every other weather has NONE. An action that
    /// cannot be carried out (a step past the ends, or any action on a weather without intensity)
    /// leaves the intensity as it is and fails the environment's validation.
    /// </summary>
    public class EnvironmentIntensity
    {
        private readonly List<TWeather> _weathersWithIntensity = new List<TWeather>() { TWeather.RAINY, TWeather.HAIL, TWeather.SNOW };

        private IAWSCameraService _cameraService;
        private EnvironmentConfiguration _configuration;
        private EnvironmentService _environmentService;

        public void Initialize(IAWSCameraService cameraService, EnvironmentConfiguration configuration, EnvironmentService environmentService)
        {
            _cameraService = cameraService;
            _configuration = configuration;
            _environmentService = environmentService;
        }

        /// <summary>
        /// The weather's own intensity: the current one when it has one, otherwise LOW.
        /// </summary>
        public void SetIntensity(TWeather weather)
        {
            SetIntensity(weather, TActionIntensity.NONE);
        }

        /// <summary>
        /// NONE keeps the current level (LOW when there is none), NULL keeps the value already in
        /// the configuration, UP and DOWN step one level and LOW, MODERATE and HIGH set it.
        /// </summary>
        public void SetIntensity(TWeather weather, TActionIntensity actionIntensity)
        {
            if (actionIntensity == TActionIntensity.NULL)
                return;

            if (!_weathersWithIntensity.Contains(weather))
            {
                _configuration.CurrentIntensity = TIntensity.NONE;
                if (actionIntensity != TActionIntensity.NONE)
                    _environmentService.ValidateFail();
                return;
            }

            TIntensity current = _configuration.CurrentIntensity;
            switch (actionIntensity)
            {
                case TActionIntensity.NONE:
                    if (current == TIntensity.NONE)
                        _configuration.CurrentIntensity = TIntensity.LOW;
                    break;
                case TActionIntensity.UP:
                    if (current == TIntensity.HIGH)
                        _environmentService.ValidateFail();
                    else
                        _configuration.CurrentIntensity = current == TIntensity.NONE ? TIntensity.LOW : current + 1;
                    break;
                case TActionIntensity.DOWN:
                    if (current <= TIntensity.LOW)
                        _environmentService.ValidateFail();
                    else
                        _configuration.CurrentIntensity = current - 1;
                    break;
                case TActionIntensity.LOW:
                    _configuration.CurrentIntensity = TIntensity.LOW;
                    break;
                case TActionIntensity.MODERATE:
                    _configuration.CurrentIntensity = TIntensity.MODERATE;
                    break;
                case TActionIntensity.HIGH:
                    _configuration.CurrentIntensity = TIntensity.HIGH;
                    break;
            }
        }

        /// <summary>
        /// Sets the intensity as given, whatever the weather.
        /// </summary>
        public void OverrideIntensity(TWeather weather, TIntensity intensity)
        {
            _configuration.CurrentIntensity = intensity;
        }

        public void Finalize()
        {
            _cameraService = null;
            _configuration = null;
            _environmentService = null;
        }
    }
}
