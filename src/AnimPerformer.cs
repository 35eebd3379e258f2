/*
 * Base component with empty virtual Perform and Reset for subclasses to override.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimPerformer : MonoBehaviour {
	public virtual void Perform(int actionIndex) {}
	public virtual void Reset() {}
}
