/*
 * Keeps this GameObject alive when a new scene loads.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {
    //Do not destroy gameObject on load

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
