/*
 * Mirrors one text string to every child UILabel found at Awake. When mMaxLine is non-zero, the
 * first label resizes freely for text shorter than mMaxLine characters and shrinks its content
 * otherwise.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UILabelGroupControl : MonoBehaviour {
	
	[SerializeField]
	[HideInInspector]
	private string 			mText = string.Empty;

	[SerializeField]
	[HideInInspector]
	public int				mMaxLine;
	
	private UILabel[] 		labels;

	#region Unity
	private void Awake() {
		labels		= GetComponentsInChildren<UILabel>();
	}
	#endregion
	
	public string text {
		get {
			return this.mText;
		}
		set {
			this.mText 		= value;
			// Before Awake, labels is null, so setting text only stores it.
			if (labels != null)
			{
				for (int index = 0; index < labels.Length; index++) 
				{
					labels[index].text = this.mText;
					if (index == 0 && this.mMaxLine != 0)
					{
						if (this.mText.Length < this.mMaxLine)
						{
							labels[index].overflowMethod = UILabel.Overflow.ResizeFreely;
						}
						else
						{
							labels[index].overflowMethod = UILabel.Overflow.ShrinkContent;
						}
					}
				}
			}
		}
	}
}
