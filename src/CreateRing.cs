/*
 * Spawns a copy of ring at the createRing transform every 0.7 seconds and destroys each copy 0.2
 * seconds later, so this component keeps at most one copy alive at a time.
 */
using UnityEngine;
using System.Collections;

public class CreateRing : MonoBehaviour {
	
	public GameObject ring;
	public Transform createRing;
	// Use this for initialization
	void Start () {
        StartCoroutine("CoCreateLoop");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Create()
    {
        GameObject newRing = Instantiate(ring, createRing.position, createRing.rotation) as GameObject;
        Destroy(newRing, 0.2f);
    }

    IEnumerator CoCreateLoop()
    {
        while (true)
        {
            Create();
            yield return new WaitForSeconds(0.7f);
        }
    }
}
