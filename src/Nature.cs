/*
 * Switches between rain, snow and leaf effect objects. PlayNature turns all three off first, so at
 * most one is active and None or unknown values leave all off.
 */
using UnityEngine;

public class Nature : MonoBehaviour {
	public enum NatureType
	{
		None = 0,
		Rain = 1,
		Snow = 2,
		Leaf = 3,
	};

	public GameObject rain;
	public GameObject leaf;
	public GameObject snow;
	public Transform privotNature;

	void Update(){
		if(snow.activeSelf){			
			// While snow is active it copies the pivot's rotation every frame.
			snow.transform.rotation = privotNature.transform.rotation;
		}
	}

	public void PlayNature(NatureType _type){
		PlayNature ((int)_type);
	}

	public void PlayNature (int index)
	{
		Reset ();

		if (index == (int)NatureType.Rain) {
			rain.SetActive (true);
		}
		else if (index == (int)NatureType.Snow) {
			snow.SetActive (true);
		}
		else if (index == (int)NatureType.Leaf) {
			leaf.SetActive (true);
		}
	}

	public void Reset ()
	{
		leaf.SetActive (false);
		rain.SetActive (false);
		snow.SetActive (false);
	}
}
