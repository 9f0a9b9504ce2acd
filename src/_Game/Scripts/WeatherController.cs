using UnityEngine;

/// <summary>
/// Shows the level's weather effect: the weather chosen for the level in the level editor, or else the
/// weather of its theme (rain in the highlands, snow in the snow lands, a sandstorm in the desert).
/// The level's weather chance (in percent) decides whether it comes at all.
/// </summary>
public class WeatherController : MonoBehaviour
{
    public enum WeatherType
    {
        None = 0,
        Rain,
        Snow,
        Sandstorm,
        NUM_WEATHER_TYPES
    }

    // effect object for each weather type (none for None)
    public GameObject[] m_WeatherEffects = new GameObject[(int)WeatherType.NUM_WEATHER_TYPES];

    // weather of each theme, in the order of EpicDragonsStoreProductStock.Themes
    public WeatherType[] m_ThemeWeather = new WeatherType[] { WeatherType.Rain, WeatherType.Snow, WeatherType.Sandstorm };

    public void StartWeather(string textureSetName)
    {
        int theme = (int)Utils.GetTheme(textureSetName);
        WeatherType weather = theme < m_ThemeWeather.Length ? m_ThemeWeather[theme] : WeatherType.None;
        int chance = 100;

        AceLevelController world = (AceLevelController)FindObjectOfType(typeof(AceLevelController));
        if (world != null && world.LoadedLevelData != null && world.LoadedLevelData.LevelSettings != null)
        {
            LevelSettingsData settings = world.LoadedLevelData.LevelSettings;
            if (settings.Weather != WeatherType.None)
            {
                weather = settings.Weather;
            }
            chance = settings.WeatherChance;
        }

        StartWeather(Random.Range(0, 100) < chance ? weather : WeatherType.None);
    }

    private void StartWeather(WeatherType weather)
    {
        Debug.Log("StartWeather: " + weather);
        for (int i = 0; i < m_WeatherEffects.Length; i++)
        {
            if (m_WeatherEffects[i] != null)
            {
                m_WeatherEffects[i].SetActive(i == (int)weather);
            }
        }
    }
}
