/*
 * Delegate type of IEnvironmentService.OnEnvConfiguration, passing daytime, weather, ambient and
 * intensity in one call.
 */
namespace TellaDor.Services
{
    public delegate void EnvironmentConfig(TDaytime daytime, TWeather weather, TAmbient ambient, TIntensity intensity);
}
