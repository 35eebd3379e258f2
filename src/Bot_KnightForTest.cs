/*
 * Holds an inspector-assigned array of Jalratra_NGUIButton references and has no behaviour.
 */
using UnityEngine;

public class Bot_KnightForTest : MonoBehaviour {
	public Jalratra_NGUIButton[] nguiButtons;
}
