/*
 * One T per GameObject: GetInstance returns the T on that GameObject, adding one when there is
 * none.
 */
using UnityEngine;

public class BonMonoSinglaton<T> : MonoBehaviour where T : Component {
	public static T GetInstance(GameObject go){
		T instance = go.GetComponent<T>();
		if(instance == null){
			instance = go.AddComponent<T>();
		}
		return instance;
	}
}
