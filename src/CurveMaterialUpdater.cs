/*
 * Pushes curve offset, fog distance and fog colour values into a set of materials; with
 * ExecuteInEditMode, Start applies them in the editor as well as in play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CurveMaterialUpdater : MonoBehaviour {

	public Material[] Mats;

	public bool isNight = false;

	public bool apply;

	public Vector2 Offset = new Vector2(3.15f, -3.97f);
	
	public float fogDist = -30f;
		
	public Color _shadowColor = Color.black;

	public void UpdateIsNight() {
		foreach (Material mat in Mats) {
			mat.SetFloat ("_FogColValue", isNight ? 0.5f : 0.8f);
		}
	}

	/// <summary>
	/// With apply off, the offset is zeroed and fog pushed out to 1000; the fog colour value is
	/// rewritten only in that branch.
	/// </summary>
	public void UpdateOffset() {
		if(apply) {
			foreach (Material mat in Mats) {
				mat.SetVector("_QOffset", Offset);
				mat.SetFloat("_FogDist", fogDist);
			}
		} else {
			foreach (Material mat in Mats) {
				mat.SetVector("_QOffset", Vector2.zero);
				mat.SetFloat("_FogDist", 1000f);

				mat.SetFloat ("_FogColValue", isNight ? 0.5f : 0.8f);
			}
		}
	}
	
	void Start () {
		UpdateOffset();
	}
}
