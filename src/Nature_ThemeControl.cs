/*
 * Picks weather for a theme index by chance. SetWeather passes indices 0 to 7 on and ignores
 * others, and only 1 to 6 can start an effect. When the roll misses, PlayNature isn't called, so
 * the previous effect stays.
 */
using UnityEngine;

public class Nature_ThemeControl : MonoBehaviour {
	public Nature nature;

	public void DisableWeather ()
	{
		nature.PlayNature (Nature.NatureType.None);
	}

	public void SetWeather (int index)
	{
		if (index == 0) {
			WithRandomRate(index);
		} else if (index == 1) {
			WithRandomRate(index);
		} else if (index == 2) {
			WithRandomRate(index);
		} else if (index == 3) {
			WithRandomRate(index);
		} else if (index == 4) {
			WithRandomRate(index);
		} else if (index == 5) {
			WithRandomRate(index);
		} else if (index == 6) {
			WithRandomRate(index);
		} else if (index == 7) {
			WithRandomRate(index);
		}
	}

	public void WithRandomRate (int index)
	{
		// Integer Random.Range yields 0 to 99, so ">= 70" is a 30% chance; index 3 always plays
		// one effect, splitting rain and snow evenly.
		int randomNumber = Random.Range (0, 100);
		if (index == 1) {
			if(randomNumber >= 70){
				nature.PlayNature(Nature.NatureType.Rain);
			}
		} else if (index == 2) {
			if(randomNumber >= 30){
				nature.PlayNature(Nature.NatureType.Rain);
			}
		} else if (index == 3) {
			if(randomNumber >= 50){
				nature.PlayNature(Nature.NatureType.Rain);
			}else{
				nature.PlayNature(Nature.NatureType.Snow);
			}
		} else if (index == 4) {
			if(randomNumber >= 30){
				nature.PlayNature(Nature.NatureType.Snow);
			}
		} else if (index == 5) {
			if(randomNumber >= 60){
				nature.PlayNature(Nature.NatureType.Snow);
			}
		} else if (index == 6) {
			if(randomNumber >= 50){
				nature.PlayNature(Nature.NatureType.Leaf);
			}
		}
	}
}
