using UnityEngine;
using System.Collections;

public class CreateRing : MonoBehaviour {
	
	public GameObject ring;
	public Transform createRing;
	// Use this for initialization
	void Start () {
        StartCoroutine("test");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Create()
    {
        GameObject newRing = Instantiate(ring, new Vector3(createRing.transform.position.x, createRing.transform.position.y, createRing.transform.position.z), createRing.rotation) as GameObject;
        Destroy(newRing, 0.2f);
    }

    IEnumerator test()
    {
        while (true)
        {
            Create();
            yield return new WaitForSeconds(0.7f);
        }
    }
}
