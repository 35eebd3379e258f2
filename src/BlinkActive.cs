/*
 * Makes every object in objs flicker: all are switched off for one frame, switched back on, then
 * kept on for interval seconds, repeating for as long as the component runs.
 */
using UnityEngine;
using System.Collections;

public class BlinkActive : MonoBehaviour
{
    public GameObject[] objs;
    public float interval = 0.1f;

    void Start()
    {
        StartCoroutine("CoBlink");
    }

    IEnumerator CoBlink()
    {
        while (true)
        {
            for(int i = 0; i < objs.Length; i++)
                objs[i].SetActive(false);

            // Waits exactly one frame, so each blink hides the objects for a single rendered frame
            // whatever interval is.
            yield return null;

            for (int i = 0; i < objs.Length; i++)
                objs[i].SetActive(true);

            yield return new WaitForSeconds(interval);
        }
    }
}
