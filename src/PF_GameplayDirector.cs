/*
 * The pickup scene's director: counts the refractors collected and logs the count.
 */
using UnityEngine;

public class PF_GameplayDirector : MonoBehaviour
{
    public static PF_GameplayDirector Instance;

    int collectedCount;

    public void CollectRefractor()
    {
        collectedCount++;
        Debug.Log("Refractor collected : " + collectedCount);
    }

    void Awake()
    {
        Instance = this;
    }
}
