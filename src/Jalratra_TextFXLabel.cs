/*
 * Reveals a string on a TextMesh two characters at a time, filling the unrevealed tail with random
 * capital letters, or shows it all at once; starting either one stops any reveal still running.
 */
using UnityEngine;
using System.Collections;

public class Jalratra_TextFXHelper
{
	public int runIndex;
	public string fullText = string.Empty;
	string mDisplayText = string.Empty;
	
	public Jalratra_TextFXHelper(string _fullText){
		fullText = _fullText;
	}
	
	public string GetDisplayText ()
	{
		return mDisplayText;
	}
}

public class Jalratra_TextFXLabel : MonoBehaviour 
{
	private TextMesh mLabel;

	public string fullText = string.Empty;

	public float duration = 0.05f;

	int index, n;
	string[] test = new string[6]{
		"I started the project by creating styleframes", 
		"to establish a core design tonality.", 
		"would be used by the internal design team and external studios.", 
		"real time mograph, interactive mograph...my mind is still blown", 
		"Presentation d'une typographie mythique.", 
		"Graphic Design & Animation"};

	public void DisplayTextImmediatly (string _text)
	{
		this.fullText = _text;



		StopAllCoroutines ();
		mLabel.text = fullText;
	}

	public void DisplayTextWithEffect0 (string _text)
	{
		this.fullText = _text;
		StopAllCoroutines ();
		StartCoroutine("CoDisplayTextWithEffect0");
	}

	IEnumerator CoDisplayTextWithEffect0 ()
	{
		this.index = 0;
		mLabel.text = string.Empty;
		while (this.index < this.fullText.Length) {
			yield return new WaitForSeconds (duration);
			// The known prefix plus random filler keeps the label at full length: for "HELLO" it
			// shows H plus 4 random letters, then HEL plus 2, then HELLO.
			mLabel.text = string.Format ("{0}{1}", this.fullText.Substring (0, this.index + 1), GetRandomText (this.fullText.Length - this.index - 1)); 
			this.index += 2;
		}
		// With an even length the loop ends one character short (length 4 shows 1, then 3), so
		// this line shows the whole text.
		mLabel.text = fullText;

	}

	private string GetRandomText (int length)
	{
		if (length < 1) {
			return string.Empty;
		} else if (length == 1) {
			// Random.Range with ints excludes the maximum, so every character is an uppercase
			// letter from A to Z.
			return ((char)Random.Range (65, 91)).ToString ();
		} else {
			char[] chars = new char[length];
			for (int i = 0; i < chars.Length; i++) {
				chars [i] = (char)Random.Range (65, 91);
			}
			return new string (chars);
		}
	}

	void Awake ()
	{ 
		// Needs a TextMesh on the same object; both display methods write to it.
		mLabel = transform.GetComponent<TextMesh> ();

	
	}
}
