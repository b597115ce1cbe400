/*
 * Holds one language choice: its button, toggle, label and numeric code.
 */
using UnityEngine;

public class LanguageButton : MonoBehaviour
{
	public UIButton button;

	public UIToggle toggle;

	public UILabel lbLanguage;

	public int languageCode { get; set; }
}
