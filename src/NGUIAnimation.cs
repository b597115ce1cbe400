using UnityEngine;

/// <summary>
/// Pushes these fields to the widget every frame, edit mode included, so animating them drives the
/// widget.
/// </summary>
[ExecuteInEditMode]
public class NGUIAnimation : MonoBehaviour 
{
    UIWidget widget;    
    public Color color = Color.white;
    [Range(0, 1.0f)] public float alpha = 1.0f;

	// Use this for initialization
	void Awake () 
    {
        widget = GetComponent<UIWidget>();

        color = widget.color;
        alpha = widget.alpha;
	}

	// Update is called once per frame
	void Update () 
    {
        widget.color = color;
        widget.alpha = alpha;
	}
}
