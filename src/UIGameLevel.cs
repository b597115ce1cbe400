/*
 * Deactivates its GameObject on Awake unless the system language is Korean.
 */
using UnityEngine;

public class UIGameLevel : MonoBehaviour {

	void Awake () {

        if (Application.systemLanguage != SystemLanguage.Korean)
        {
		    gameObject.SetActive(false);
        }
	}
}
