/*
 * Shows a spinning loading indicator and reports load timings. Show creates one copy of the
 * UILoading resource under UICamera.mainCamera, on that camera's layer, and locks touch; Hide
 * destroys it and unlocks. Each copy turns its target sprite continuously while an iTween loop
 * fills and empties it. StartTiming and EndTiming measure the real time between them and log it to
 * GoogleAnalyticsV3.
 */
using UnityEngine;

public class UILoading : MonoBehaviour
{
    
	/// <summary>
	/// 0 marks that no timing is in progress; EndTiming ignores calls while it is 0.
	/// </summary>
	private static float		timingStartTime		= 0;
	private static string		timingCategory		= string.Empty;
	private static string		timingName			= string.Empty;

    private static GameObject	uiLoading;
    public UISprite             target;

    private Transform           mTargetTrans;
    
    private float               to;
	private float               speed 				= -0.1f;
    private float               from                = 1.0f;
    
	public static void StartTiming(string _category, string _name)
	{
		timingCategory			= _category;
		timingName				= _name;
		timingStartTime 		= Time.realtimeSinceStartup;
	}
	public static void EndTiming()
	{
		if (timingStartTime == 0.0f)
		{
			return;
		}
		// Elapsed seconds are rounded to a whole number by Convert.ToInt64, so 2.6 s is logged as
		// 3.
		GoogleAnalyticsV3.getInstance().LogTiming(timingCategory, System.Convert.ToInt64(Time.realtimeSinceStartup - timingStartTime), timingName, string.Empty);
		timingStartTime				= 0.0f;
	}
	
    public static void Show()
    {
        // Repeated calls while the indicator exists make no second copy.
        if (uiLoading == null)
        {
            GameObject mainCam = UICamera.mainCamera.gameObject;
            uiLoading = CustomMathf.Instantiate<Transform>(Resources.Load("UILoading"), mainCam.transform).gameObject;
            NGUITools.SetLayer(uiLoading, mainCam.layer);
			
			UIFadeInOut.TouchLock(true);
        }
    }

    public static void Hide()
    {
        if (uiLoading != null)
        {
			// TouchLock(false) re-enables every active UICamera, whichever code locked them.
			UIFadeInOut.TouchLock(false);
            Destroy(uiLoading);
            uiLoading = null;
        }
    }

    #region Unity
    private void Awake()
    {
        mTargetTrans          = target.transform;
    }

    private void Start()
    {
        StartAnim();
    }

    private void Update()
    {
        // Rad2Deg * 2π is 360, so the turn is speed * 360 degrees per second. Speed -0.1 gives -36
        // degrees per second, a full turn every 10 s.
        float             xValue              = Time.deltaTime * Mathf.Rad2Deg * Mathf.PI * 2;
        Quaternion        rot                 = Quaternion.Euler (Vector3.forward * speed * xValue);
        mTargetTrans.rotation                 = mTargetTrans.rotation * rot;
    }
    #endregion

    void StartAnim()
    {
        // The first run goes from 1 to 0 because to starts at 0; each run lasts 0.7 s with
        // ease-out.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", from, "to", to, "time", 0.7f, "easetype", iTween.EaseType.easeOutQuad, "onupdate", "ValueUpdate", "oncomplete", "ValueComplete"));
    }

    void ValueUpdate(float value)
    {
        target.fillAmount = value;
    }

    void ValueComplete()
    {
        // Swaps the endpoints and flips invert, then restarts after 0.2 s, so the fill alternates
        // between emptying and filling, each half-cycle taking 0.9 s.
        if (from == 0)
        {
            from = 1.0f;
            to = 0.0f;
        }
        else
        {
            from = 0.0f;
            to = 1.0f;
        }

        target.invert = !target.invert;
        Invoke("StartAnim", 0.2f);
    }
}
