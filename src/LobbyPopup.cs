/*
 * Provides one popup per scene, reached through static methods on the instance that woke last.
 * SetChoosePopup and SetAcceptPopup set the text and show their button group. They add the
 * callbacks and push the popup onto the lobby's or in-game manager's stack. Hide clears every
 * callback, hides all groups and pops only if this popup had pushed itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LobbyPopup : LobbyMono {

	static LobbyPopup _instance;

	public LobbyMain lobbyMain;
	public IngameUIMgr ingameUIMgr;

	public GameObject goPopup;
	public GameObject goChoose;
	public GameObject goAccept;

	public UIButton btChooseAccept;
	public UIButton btChooseCancel;
	public UIButton btAccept;

	public UILabel lbContent;
	private bool isShow = false;

	// Use this for initialization
	private void Awake () {
		_instance = this;
	}

	// Use this for initialization
	private void Start () {
		Hide();
	}

	public static void Hide() {
		if(_instance != null) {
			_instance.btChooseAccept.onClick.Clear();
			_instance.btChooseCancel.onClick.Clear();
			_instance.btAccept.onClick.Clear();
			
			NGUITools.SetActive(_instance.goChoose, false);
			NGUITools.SetActive(_instance.goAccept, false);
		
			_instance.goPopup.SetActive(false);

			if(_instance.isShow) {
				if(_instance.lobbyMain != null) {
					_instance.lobbyMain.popupMono.Pop();
				}
				else if(_instance.ingameUIMgr != null) {
					_instance.ingameUIMgr.popupMono.Pop();
				}
			}
			_instance.isShow = false;
		}
	}

	public static void SetChoosePopup(string content, EventDelegate.Callback cbAccept, EventDelegate.Callback cbCancel) {
		if(_instance != null) {
			_instance.lbContent.text = content;
			
			_instance.goPopup.SetActive(true);
			NGUITools.SetActive(_instance.goChoose, true);
			
			_instance.btChooseAccept.onClick.Add(new EventDelegate(cbAccept));
			_instance.btChooseCancel.onClick.Add(new EventDelegate(cbCancel));

			// isShow stops a second push when new text is set while the popup is already open,
			// which keeps one stack entry per popup.
			if(!_instance.isShow) {
				if(_instance.lobbyMain != null) {
					_instance.lobbyMain.popupMono.Push(_instance);
				}
				else if(_instance.ingameUIMgr != null) {
					_instance.ingameUIMgr.popupMono.Push(_instance);
				}
				_instance.isShow = true;
			}
			
		}
	}
	
	public static void SetAcceptPopup(string content, EventDelegate.Callback cbAccept) {
		if(_instance != null) {
			_instance.lbContent.text = content;
			
			_instance.goPopup.SetActive(true);
			NGUITools.SetActive(_instance.goAccept, true);
			
			// Listeners are added, not replaced, so they build up until Hide clears them.
			_instance.btAccept.onClick.Add(new EventDelegate(cbAccept));

			if(!_instance.isShow) {
				if(_instance.lobbyMain != null) {
					_instance.lobbyMain.popupMono.Push(_instance);
				}
				else if(_instance.ingameUIMgr != null) {
					_instance.ingameUIMgr.popupMono.Push(_instance);
				}
				_instance.isShow = true;
			}
		}
	}

	/// <summary>
	/// Hide has already cleared the other group's listeners, so Escape runs only the open popup's
	/// callbacks. That means accept on an accept popup and cancel on a choose popup.
	/// </summary>
	public override void Close(Stack<LobbyMono> popupMono) {
		//아니오 버튼을 누름.
		EventDelegate.Execute(btAccept.onClick);
		EventDelegate.Execute(btChooseCancel.onClick);
		Hide();
	}
}
