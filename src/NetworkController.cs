using UnityEngine;

/// <summary>
/// This class manages 3rd party services using several modules.
/// </summary>
public class NetworkController : MonoBehaviour {
	#region Event methods

	void Start() {
		FacebookModule.Instance.Call();
		FacebookModule.Instance.Setup();
	}

	#endregion
}
