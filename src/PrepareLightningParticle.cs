/*
 * After half a second, reactivates this object, zeroes its local position and removes this
 * component.
 */
using UnityEngine;

public class PrepareLightningParticle : MonoBehaviour
{
    void Awake(){
        Invoke("Repos", 0.5f);
    }
    void Repos(){
        gameObject.SetActive(true);
        transform.localPosition = Vector3.zero;
        DestroyImmediate(this);
    }
}
