/*
 * Runs a full-screen fade with an optional logo animation through one persistent instance, found
 * in the scene or built from the FadeInOut resource on first use. FadeIn locks touch by disabling
 * every active UICamera, then starts the UIGropupController fade and, if asked, the LogoFadeIn
 * sequence. The group reports back through the onFinish message, while the sequence polls
 * isBackgoundRun. Once the group fade, and the logo sequence if one runs, are done, the stored
 * target gets its function message. FadeOut unlocks touch and plays LogoFadeOut with the reverse
 * group fade. While a sequence runs, FadeOut only sets a flag that the end of a fade-in sequence
 * acts on. After the fade-out sequence the object destroys itself.
 */
using UnityEngine;
using System.Collections;

public class UIFadeInOut : MonoBehaviour
{
    #region Field
    /// <summary>
    /// Kept static so FadeOut can tell whether any instance exists without creating one; Instance
    /// fills it lazily.
    /// </summary>
    private static UIFadeInOut _instance = null;
    /// <summary>
    /// Tracks the last TouchLock state, so repeated calls with the same value do nothing.
    /// </summary>
    private static bool isTouchLock = false;

    public GameObject target;
    public string function;

    private UIGropupController groupController;
    private Animation logoAnimation;
    private IEnumerator process;
    /// <summary>
    /// isProcessRun is true while a logo sequence is between its start and its final notify.
    /// isBackgoundRun is true from the start of a group fade until onFinish.
    /// </summary>
    private bool isProcessRun = false;
    private bool isFadeOutTrigger = false;
    private bool isBackgoundRun = false;
    #endregion

    #region Properties
    private static UIFadeInOut Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<UIFadeInOut>();
                if (_instance == null)
                {
                    GameObject go = Instantiate(Resources.Load<GameObject>("FadeInOut"));
                    _instance = go.GetComponent<UIFadeInOut>();
                }
            }
            return _instance;
        }
    }
    #endregion

    #region Unity
    private void Awake()
    {
        // Persists across scene loads, so a fade begun before a load can finish after it.
        DontDestroyOnLoad(this.gameObject);

        groupController = GetComponentInChildren<UIGropupController>();
        logoAnimation = GetComponentInChildren<Animation>();
    }
    #endregion

    #region InternalMethod
    IEnumerator Process(string anim, bool isFadeIn)
    {
        isProcessRun = true;
        float checkTime = 0.0f;

        // A fade-in waits 0.3 s of RealTime before the logo plays, and 0.1 s after it.
        if (isFadeIn)
        {
            while (checkTime < 0.3f)
            {
                checkTime += RealTime.deltaTime;
                yield return 0;
            }
        }

        yield return new WaitForEndOfFrame();

        AnimationState animState = logoAnimation[anim];
        logoAnimation.Play(anim);

        yield return new WaitForEndOfFrame();

        checkTime = 0;
        // The clip's time is set by this loop and applied with Sample each frame, stepping by each
        // frame's RealTime.deltaTime until checkTime reaches the clip length.
        while (animState.length > checkTime)
        {
            animState.time = checkTime;
            checkTime += RealTime.deltaTime;
            logoAnimation.Sample();
            yield return 0;
        }

        // The loop stops on the last step below length, so the final pose is sampled here
        // explicitly.
        animState.time = animState.length;
        logoAnimation.Sample();

        yield return new WaitForEndOfFrame();

        checkTime = 0;
        if (isFadeIn)
        {
            while (checkTime < 0.1f)
            {
                checkTime += RealTime.deltaTime;
                yield return 0;
            }
        }

        // Holds the notify until onFinish reports the group fade done. With a 0.5 s fade and a 1.0
        // s clip, the logo path alone takes about 1.4 s, so the fade is already over by the time
        // this check runs.
        while (isBackgoundRun)
        {
            yield return 0;
        }

        if (target != null && function != string.Empty)
        {
            // Sends the stored target and function, as last set by FadeIn, on both the fade-in and
            // the fade-out path.
            target.SendMessage(function);
        }
        
        isProcessRun = false;

        // A fade-in that ends with a deferred FadeOut starts it now; a fade-out that ends removes
        // the object.
        if (isFadeIn)
        {
            if (isFadeOutTrigger)
            {
                FadeOut();
            }
        }
        else
        {
            onDestroy();
        }
    }

    private void StartProcess(string anim, bool isFadeIn)
    {
        // Stops any earlier sequence so only one drives the logo. StartCoroutine runs Process up
        // to its first yield at once, so isProcessRun is already true when this returns.
        if (process != null)
        {
            StopCoroutine(process);
            process = null;
        }

        process = Instance.Process(anim, isFadeIn);
        StartCoroutine(process);
    }
    #endregion

    #region Public Static
    public static void SetBackgroundColor(Color color)
    {
        Instance.groupController.GetComponent<UnityEngine.UI.Image>().color = color;
    }

    public static void TouchLock(bool isLock)
    {
        if (isTouchLock != isLock)
        {
            // FindObjectsOfType returns only active objects, so inactive cameras and cameras
            // created later keep their state.
            UICamera[] cams = FindObjectsOfType<UICamera>();
            foreach (UICamera cam in cams)
            {
                cam.enabled = isLock ? false : true;
            }
            isTouchLock = isLock;
        }
    }

    public static void FadeIn(GameObject target, string function, float fadeinTime = 0.5f, float fadeoutTime = 0.5f, bool isAnim = true)
    {
        TouchLock(true);
        Instance.groupController.fadeInTime = fadeinTime;
        Instance.groupController.fadeOutTime = fadeoutTime;

        // The logo sequence runs only for a non-zero fadeinTime with isAnim set.
        if (fadeinTime != 0.0f && isAnim)
        {
            Instance.logoAnimation.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, -9999.0f);
            Instance.StartProcess("LogoFadeIn", true);
        }

        Instance.target = target;
        Instance.function = function;

        Instance.isBackgoundRun = true;
        // The group reports completion by sending onFinish to this object; FadeOut relies on this
        // same wiring.
        Instance.groupController.target = Instance.gameObject;
        Instance.groupController.function = "onFinish";
        Instance.groupController.FadeIn();
    }

    public static void FadeOut()
    {
        TouchLock(false);

        // Checks the field rather than Instance, so FadeOut never creates an instance just to
        // close it; touch is unlocked either way.
        if (_instance == null)
        {
            return;
        }

        // isFadeOutTrigger is read only at the end of a fade-in sequence.
        if (Instance.isProcessRun)
        {
            Instance.isFadeOutTrigger = true;
            return;
        }

        Instance.StartProcess("LogoFadeOut", false);
        Instance.isBackgoundRun = true;
        Instance.groupController.FadeOut();
    }
    #endregion

    #region SendMessage
    private void onDestroy()
    {
        Destroy(gameObject);
    }

    private void onFinish()
    {
        // Clears the flag the logo sequence polls before it notifies the target.
        isBackgoundRun = false;

        // A FadeIn without the logo runs no sequence, so the target is told here.
        if (!isProcessRun && target != null && function != string.Empty)
        {
            target.SendMessage(function);
        }
    }
    #endregion
}
