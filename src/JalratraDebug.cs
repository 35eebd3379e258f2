/*
 * Forwards text to Unity's Debug.Log.
 */
using UnityEngine;

public class JalratraDebug : MonoBehaviour {

	public JalratraDebug() 
	{
	}

    public static void Log(string text)
    {
        Debug.Log(text);
    }
}
