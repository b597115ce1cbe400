/*
 * Fades a CanvasGroup's alpha in unscaled time and makes its children follow that alpha. Direct
 * children are active only while alpha is visible. If alphaSelectableControll is set, every
 * Selectable below is enabled only at full alpha. FadeIn and FadeOut set the direction and arm the
 * fade through a coroutine that waits two end-of-frames. Update then steps alpha by elapsed time
 * over fadeInTime or fadeOutTime. When alpha reaches its end, the next Update sends function to
 * target once and disarms the fade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(CanvasGroup))]
public class UIGropupController : MonoBehaviour
{
    #region Field
    public bool alphaSelectableControll = false;

    public GameObject target;
    public string function;

    private CanvasGroup canvasGroup;
    /// <summary>
    /// Holds only direct children, captured once at Awake; children added later are not toggled.
    /// </summary>
    private GameObject[] childs;
    /// <summary>
    /// Includes Selectables on this object and on all its descendants, found once at Awake.
    /// </summary>
    private UnityEngine.UI.Selectable[] selectables;

    private bool isActive;
    private bool isEnable;
    private bool isFadeIn;
    private bool isFadeTrigger;

    /// <summary>
    /// Seconds of unscaled time since the current fade began; reset to 0 on every frame that no
    /// fade is stepping.
    /// </summary>
    private float time = 0;

    public float fadeInTime = 1.0f;
    public float fadeOutTime = 1.0f;
    #endregion

    #region Unity
    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();

        Transform t = this.transform;

        List<GameObject> childObjects = new List<GameObject>();
        for (int i = 0; i < t.childCount; i++)
        {
            childObjects.Add(t.GetChild(i).gameObject);
        }
        this.childs = childObjects.ToArray();

        selectables = GetComponentsInChildren<UnityEngine.UI.Selectable>();

        //alphaSelectableControll = true
        if (alphaSelectableControll == true)
        {
            isEnable = canvasGroup.alpha < 1.0f ? false : true;
            SetSelectableEnable(isEnable);
        }

        // Children start active only if alpha is above 0.
        isActive = canvasGroup.alpha <= 0.0f ? false : true;
        SetActive(isActive);
    }

    private void Update()
    {
        if (isFadeTrigger && isFadeIn && canvasGroup.alpha < 1.0f)
        {
            time += Time.unscaledDeltaTime;
            // Example: with fadeInTime 0.5 and 0.25 s elapsed, alpha is 0.5.
            canvasGroup.alpha = Mathf.Lerp(0, 1, time / fadeInTime);
        }
        else if (isFadeTrigger && !isFadeIn && canvasGroup.alpha > 0)
        {
            time += Time.unscaledDeltaTime;
            // Alpha is computed downward from 1, whatever alpha the fade-out began at.
            canvasGroup.alpha = Mathf.Lerp(1, 0, time / fadeOutTime);
        }
        else
        {
            // Reached on the frame after the end alpha is hit. The message goes out only if the
            // fade was armed, then the trigger is cleared so it is sent once.
            if (isFadeTrigger == true && target != null && function != string.Empty)
            {
                target.SendMessage(function);
            }
            isFadeTrigger = false;
            time = 0;
        }
        
        // Children show at 0.01 but hide only at 0, which leaves a band where their state does not
        // change. For example, alpha 0.005 during a fade-in keeps hidden children hidden.
        if(canvasGroup.alpha >= 0.01f && !isActive)
        {
            SetActive(true);
        }
        else if (canvasGroup.alpha <= 0 && isActive)
        {
            SetActive(false);
        }

        // Selectables are enabled only at alpha 1 and disabled at any lower alpha, so partly faded
        // panels take no input.
        if (alphaSelectableControll == true)
        {
            //Disable=>Enable => alpha :false =>true;
            if ( canvasGroup.alpha >= 1.0f && !isEnable)
            {
                SetSelectableEnable(true);
            }
            //Enable =>Disable => alpha : true => false
            else if (canvasGroup.alpha != 1.0f && isEnable)
            {
                SetSelectableEnable(false);
            }
        }

    }
    #endregion

    #region Internal Method
    IEnumerator FadeTrrigger()
    {
        // The two end-of-frame waits delay arming, so FadeIn's alpha of 0 holds for those frames
        // before stepping starts.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        isFadeTrigger = true;
    }
    #endregion

    #region Public Method
    /// <summary>
    ///  SetActive( child ) 
    /// </summary>
    private void SetActive(bool b)
    {
        for (int i = 0; i < childs.Length; i++)
        {
            childs[i].SetActive(b);
        }
        isActive = b;
    }

    public void SetSelectableEnable(bool b)
    {
        for (int i = 0; i < selectables.Length; i++)
        {
            selectables[i].enabled = b;
        }
        isEnable = b;
    }

    /// <summary>
    /// fadeTime を使ってalpha を　0 ~ 1
    /// </summary>
    public void FadeIn()
    {
        isFadeIn = true;
        StartCoroutine(FadeTrrigger());
        // Alpha drops to 0 at once; the fade starts after FadeTrrigger's two frame waits.
        canvasGroup.alpha = 0;
    }

    /// <summary>
    /// fadeTime を使ってalpha を　1 ~ 0
    /// </summary>
    public void FadeOut()
    {
        isFadeIn = false;
        StartCoroutine(FadeTrrigger());
        // Unlike FadeIn, the fade-out is armed immediately; the coroutine only sets the same flag
        // again later.
        isFadeTrigger = true;
    }
    #endregion

}
