using UnityEngine;

public class Bot_KnightForTest : MonoBehaviour {
	public Bon_NGUIButton[] nguiButtons;
}
