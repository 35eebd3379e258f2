using UnityEngine;
public class OBS_WoodDown : MonoBehaviour {

	public GameObject woodFail;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		Down();
	}

	public void Down()
	{
		woodFail.transform.position += (woodFail.transform.rotation * Vector3.down) * Time.deltaTime * 6.2f;
	}
}
