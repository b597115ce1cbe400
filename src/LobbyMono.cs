/*
 * Base for lobby popups, where Close fires every delegate on the close button's click list and
 * ignores the stack argument.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class LobbyMono : MonoBehaviour {
	public UIButton btClose;

	public virtual void Close(Stack<LobbyMono> popupMono)
	{
		EventDelegate.Execute(btClose.onClick);
	}
}
