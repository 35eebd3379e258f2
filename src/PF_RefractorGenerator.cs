/*
 * Spawns up to four pickups, one every two seconds, each at the first locator that is still
 * active, and removes them with a particle burst when DestroyRefractor is called. A locator is
 * switched off once it is used, so it is never picked again, and objList tracks the live pickups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PF_RefractorGenerator : MonoBehaviour
{
    const int MAX_OBJ = 4;

    #region properties

    List<GameObject> objList;

    public Transform[] locators;

    public GameObject refractorDNA;
    public GameObject particleDNA;

    #endregion


    #region methods

    /// <summary>
    /// Scans the locators in order and takes the first active one; if every locator has been used,
    /// nothing spawns.
    /// </summary>
    void SpawnRefractor()
    {
        Transform  targetLocator = null;
        for (int i = 0; i < locators.Length; i++)
        {
            if(locators[i].gameObject.activeSelf)
            {
                targetLocator = locators[i];
                targetLocator.gameObject.SetActive(false);
                break;
            }
        }

        if(targetLocator != null)
        {
            objList.Add(Instantiate(refractorDNA, targetLocator.position, Quaternion.identity) as GameObject);
        }
    }

    public void DestroyRefractor(GameObject obj)
    {
        objList.Remove(obj);
        // The burst effect removes itself after two seconds.
        Destroy(Instantiate(particleDNA, obj.transform.position, Quaternion.identity), 2f);
        Destroy(obj);
    }

    IEnumerator CoAutoGenerate ()
    {
        int gap = 2;
        int count = 0;
        while(count < MAX_OBJ)
        {
            yield return new WaitForSeconds (gap);
            count ++;
            SpawnRefractor();
        }
    }

    #endregion

    #region system

    void Start () 
    {
        objList = new List<GameObject>();
        StartCoroutine("CoAutoGenerate");
    }
    
    #endregion
}
