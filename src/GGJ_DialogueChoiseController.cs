/*
 * Shows a column of answer labels, reveals each answer in turn through its effect label, and
 * slides a background box to the highlighted one. A coroutine reads W/S or the arrow keys to move
 * the highlight with wrap-around, and Space, Return, E or keypad Enter to confirm. Confirming
 * reports the index through enterChoiceDelegate and hides the menu. Hide stops all coroutines, so
 * input and animation end with it.
 */
using UnityEngine;
using System.Collections;

public class GGJ_DialogueChoiseController : MonoBehaviour {
    
    public delegate void EnterChoiceDelegate(int index);

    public static string defaultText = "---------------";

    public TextMesh[] labels;
    public Jalratra_TextFXLabel[] fxLabels;

    public Transform bgBox;

    public AudioClip sfxMinimize;

    public AudioClip sfxChoice;


    public bool isPlaySound;

    int currentIndex;

    string[] cacheTexts;

    public EnterChoiceDelegate enterChoiceDelegate;

    public void Hide()
    {
        if (isPlaySound) {

                AudioSource.PlayClipAtPoint(sfxMinimize, Vector3.zero);


        }
        for (int i = 0; i < labels.Length; i++) {
            labels[i].gameObject.SetActive (false);
            }
        bgBox.gameObject.SetActive (false);
        StopAllCoroutines();
    }

    public void Show(string[] _dialogues)
    {
        if (isPlaySound) { 

                AudioSource.PlayClipAtPoint(sfxMinimize, Vector3.zero);


        }
        StopAllCoroutines();
        cacheTexts = _dialogues;
        for (int i = 0; i < labels.Length; i++) {
            labels[i].text = defaultText;
            labels[i].gameObject.SetActive (true);
        }
        bgBox.gameObject.SetActive (true);
        // The box starts at the last label and slides to the first, because currentIndex is reset
        // to 0.
        bgBox.transform.localPosition = labels [labels.Length - 1].transform.localPosition;
        currentIndex = 0;
        StopCoroutine("CoMoveBgBox");
        StartCoroutine("CoMoveBgBox");

        StartCoroutine("RefreshTexts");

        StartCoroutine("InputSelectChoice");
    }

    public void ChangeIndex(int index)
    {
        currentIndex = index;
        StopCoroutine("CoMoveBgBox");
        StartCoroutine("CoMoveBgBox");

        if (isPlaySound) {

            AudioSource.PlayClipAtPoint(sfxChoice, Vector3.zero);


        }
    }
    

	IEnumerator RefreshTexts ()
	{
		for (int i = 0; i < labels.Length; i++) {
			yield return new WaitForSeconds(0.2f);
			// Labels reveal 0.2 s apart; fxLabels and the given answers must each have at least as
			// many entries as labels.
			fxLabels[i].DisplayTextWithEffect0(cacheTexts[i]);
		
		}
	}

    IEnumerator CoMoveBgBox ()
    {
        float timePos = 0;
        Vector3 pos = labels [currentIndex].transform.localPosition;
        while (timePos < 1) {
            // Each frame closes a share of the remaining gap equal to ten times the frame time,
            // about a sixth at 60 fps; it keeps running until ChangeIndex, Show or Hide stops it.
            bgBox.transform.localPosition = Vector3.Lerp (bgBox.transform.localPosition, pos, Time.deltaTime * 10);
            yield return null;
        }
        bgBox.transform.localPosition = pos;
    }

    IEnumerator InputSelectChoice ()
    {
        // Keys are ignored for the first second after Show.
        yield return new WaitForSeconds (1);
        while (true) {
            if (Input.GetKeyDown (KeyCode.W) || Input.GetKeyDown (KeyCode.UpArrow)) {
                currentIndex--;
                if (currentIndex < 0) {
                    // Wraps around: with three labels, Up from 0 goes to 2 and Down from 2 goes
                    // back to 0.
                    currentIndex = labels.Length - 1;
                }
                ChangeIndex (currentIndex);
            } else if (Input.GetKeyDown (KeyCode.S) || Input.GetKeyDown (KeyCode.DownArrow)) {
                currentIndex++;
                if (currentIndex >= labels.Length) {
                    currentIndex = 0;
                } 
                ChangeIndex (currentIndex);
            } else if (Input.GetKeyDown (KeyCode.Space) || Input.GetKeyDown (KeyCode.Return) ||Input.GetKeyDown (KeyCode.E) || Input.GetKeyDown (KeyCode.KeypadEnter)) {
                if (enterChoiceDelegate != null) {
                    enterChoiceDelegate (currentIndex);
                }
                Hide ();
                break;
            }
            yield return null;
        }
    }

    void Awake ()
    {
        Hide ();
    }

    void Start ()
    {
        // isPlaySound turns on one second after start, so the Hide in Awake is silent unless
        // isPlaySound is already set in the Inspector.
        Invoke ("SoundOn", 1);
    }

    void SoundOn ()
    {
        isPlaySound = true;
    }
}
