using UnityEngine;

public class LanguagePopup : LobbyMono
{
	public GameObject languageButton;

	public UILabelGroupControl title;

	public Transform tfList;

	private bool isStart;

	/// <summary>
	/// Set in Start, so OnEnable skips localizing the title on the first enable, which runs before
	/// Start. Later enables refresh the title text.
	/// </summary>
	private void Start()
	{
		isStart = true;
	}

	private void OnEnable()
	{
		if (isStart)
		{
			title.text = TableMgr.LocalizeString("LI5i");
		}
	}

	/// <summary>
	/// Hides the popup and removes the top entry of the popup stack.
	/// </summary>
	public override void Close(System.Collections.Generic.Stack<LobbyMono> popupMono)
	{
		gameObject.SetActive(false);
		popupMono.Pop();
	}

	/// <summary>
	/// Adds a language button under tfList. Its click calls targetMono's method named
	/// callbackFuntion with the button as argument, and isCheck sets its initial toggle state.
	/// </summary>
	public void CreateButton(string name, int code, MonoBehaviour targetMono, string callbackFuntion, bool isCheck)
	{
		LanguageButton languageButton = CustomMathf.Instantiate<LanguageButton>(this.languageButton, tfList);
		languageButton.lbLanguage.text = name;
		languageButton.languageCode = code;
		EventDelegate eventDelegate = new EventDelegate(targetMono, callbackFuntion);
		EventDelegate.Parameter parameter = new EventDelegate.Parameter();
		parameter.obj = languageButton;
		parameter.expectedType = typeof(LanguageButton);
		eventDelegate.parameters[0] = parameter;
		EventDelegate.Add(languageButton.button.onClick, eventDelegate);
		languageButton.toggle.value = isCheck;
	}

	/// <summary>
	/// Lays out the table once its buttons have been added.
	/// </summary>
	public void Realignment()
	{
		tfList.GetComponent<UITable>().Reposition();
	}
}
