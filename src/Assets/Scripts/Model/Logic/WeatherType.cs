/*
 * Serializable weather kinds with explicit values 0 to 5, with None as the default.
 */
namespace Assets.Scripts.Model.Logic
{
    [System.Serializable]
    public enum WeatherType
    {
        None = 0,
        Foggy = 1,
        Sunny = 2,
        Cloudy = 3,
        SandStorm = 4,
        Rain = 5,
    }
}
