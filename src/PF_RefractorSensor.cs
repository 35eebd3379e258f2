/*
 * Hands any object that enters its trigger to the generator for removal, then counts it as a
 * collected pickup.
 */
using UnityEngine;

public class PF_RefractorSensor : MonoBehaviour 
{
    #region properties

    public PF_RefractorGenerator refractorGenerator;

    #endregion

    #region system

    void OnTriggerEnter(Collider other)
    {
        refractorGenerator.DestroyRefractor(other.gameObject);

        PF_GameplayDirector.Instance.CollectRefractor ();
    }
    #endregion
}
