/*
 * Quit confirmation panel: each time it is enabled it plays the callshop animation and refreshes
 * the quit text, and its buttons open a store search or close the application.
 */
using UnityEngine;

public class GameQuit : MonoBehaviour 
{
	public UISpriteAnimation callshop;
	public UILabel lbQuit;	//게임 종료 텍스트

	bool isStart;

	void Start()
	{
		isStart = true;
	}

	void OnEnable()
	{
		// OnEnable runs before Start on first activation, so the text lookup is skipped then and
		// done on every later enable.
		if( isStart )
			lbQuit.text = TableMgr.LocalizeString( "kpRR" );

		callshop.Play();
	}

	public void ClickCallshop()
	{
		SingletonMonoBehaviour<CubeZWarNative>.Instance.shopSearchGoogle();
	}

	// 종료 수락
	public void ClickQuitAccept()
	{
		Application.Quit();
	}
}
