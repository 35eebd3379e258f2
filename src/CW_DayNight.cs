/*
 * Gives the scene a day or night look for each stage theme. UpdateDayNight looks up a 0/1 mode in
 * stageNightData and uses it to choose the sky sprite and mountain texture, and also assigns it to
 * isDay. The callback that Start hands to isDay sets ambient light, fog colour and sun intensity
 * for the mode. Start creates isDay, so it must run before UpdateDayNight.
 */
using UnityEngine;

public class CW_DayNight : MonoBehaviour {

    public RFC_State isDay;
    public Light sunLight;
    public Sprite[] skySprites;
    public SpriteRenderer sky;
    public Texture[] mountainTexs;
    public Material mountainMat;

    /// <summary>
    /// Indexed by theme: 0 means day and 1 means night, so even themes are day and odd themes are
    /// night; a themeIndex above 7 throws an index error.
    /// </summary>
    int[] stageNightData = { 
        0,
        1,
        0,
        1,
        0,
        1,
        0,
        1
    };

    public void UpdateDayNight(int themeIndex)
    {
        // The same 0/1 value indexes skySprites and mountainTexs, so both arrays need the day
        // entry at 0 and the night entry at 1.
        isDay.state = stageNightData[themeIndex];
        sky.sprite = skySprites[stageNightData[themeIndex]];
        mountainMat.mainTexture = mountainTexs[stageNightData[themeIndex]];
    }

	// Use this for initialization
	void Start () {
        isDay = new RFC_State(delegate(int oldState, int newState)
        {
            // State 0 is day: warm ambient, gray fog and sun intensity 1. Any other state gets a
            // bluish ambient, black fog and a stronger 1.5 sun.
            if (newState == 0)
            {
                RenderSettings.ambientLight = new Color(0.8392157f, 0.85882354f, 0.67058825f, 1);
                RenderSettings.fogColor = Color.gray;
                sunLight.intensity = 1;
            }
            else
            {
                RenderSettings.ambientLight = new Color(0.5882353f, 0.62352943f, 1, 1);
                RenderSettings.fogColor = Color.black;
                sunLight.intensity = 1.5f;
            }
        });

        // The scene starts in day mode.
        isDay.state = 0;
	}

	// Update is called once per frame
	void Update () {
	    
	}
}
