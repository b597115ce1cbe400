/*
 * An on-screen joystick driven by uGUI pointer events. Press and drag positions are converted into
 * this RectTransform's local space, offset from centerPosition, clamped to dragRadius and scaled
 * into Position, a vector of length at most 1. StickAxes then moves or rotates the stick graphic
 * according to stickType. In Area mode a press moves the centre and standardTransform to the touch
 * point, and release returns them to resetPosition.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIJoystick_Temp : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IDragHandler
{
	/// <summary>
	/// Fixing keeps the centre where it is; Area moves the centre to each press and enables the
	/// touch Image.
	/// </summary>
	public enum ControlType
	{
        Fixing,
        Area,
    };

	public enum StickType
	{
        Drag,
        Rotation,
        DragAndRotation,
    };

	public RectTransform stickTransform;
    public RectTransform standardTransform;
	private ControlType _controlType;
	public StickType stickType = StickType.Drag;
	public float dragRadius = 100f;
    private Vector2 _position;

    private RectTransform rectTransform;
	private Image touchImage;
	private Vector2 resetPosition;
	private Vector2 centerPosition = new Vector2 (0, 0);

    public ControlType controlType
	{
		get
		{
			return _controlType;
		}
		set 
		{
            // When an Image exists, it is enabled only for Area; the centre is reset and the stick
            // rotation cleared. Awake assigns touchImage first so this runs.
            _controlType = value;
            if(touchImage != null)
            {
                touchImage.enabled = (_controlType == UIJoystick_Temp.ControlType.Area);
                centerPosition = resetPosition;
                stickTransform.rotation = Quaternion.identity;
            }
        }
    }

	public Vector2 Position {
		get {
			return _position;
		}
		set {
            _position = value;
            StickAxes(value);
        }
    }

	void Awake()
	{
		rectTransform = GetComponent<RectTransform> ();
		touchImage = GetComponent<Image> ();
		_position = Vector2.zero;
		// The stick's initial anchored position becomes both the resting and the starting centre.
		resetPosition = centerPosition = stickTransform.anchoredPosition;
		controlType = ControlType.Fixing;
	}
	
	public void OnDrag(PointerEventData data)
	{
		Vector2 localPos;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(this.rectTransform, data.position, data.pressEventCamera, out localPos);

		UpdateAxes (localPos);
	}
	
	public void OnPointerDown(PointerEventData data)
	{
        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.rectTransform, data.position, data.pressEventCamera, out localPos);
		if (_controlType == ControlType.Area)
		{
            centerPosition = localPos;
            StandardAxes(centerPosition);
		}

        UpdateAxes(localPos);
	}
	
	public void OnPointerUp(PointerEventData data)
	{
		stickTransform.anchoredPosition = resetPosition;
		// Zeroes Position without calling StickAxes, so any rotation stays as it was.
		_position = Vector2.zero;
		
		if (_controlType == ControlType.Area)
		{
			StandardAxes(resetPosition);
		}
	}

	private void UpdateAxes(Vector2 touchPos)
	{
        // Example: dragRadius 100, centre (0,0), touch (300,400) → length 500 is clamped to
        // (60,80) → Position (0.6,0.8).
        Vector2 worldPos = touchPos - centerPosition;
        Vector2 clampedPos = Vector2.ClampMagnitude(worldPos, dragRadius);
        
        _position = new Vector2(clampedPos.x / dragRadius, clampedPos.y / dragRadius);

		StickAxes (_position);
	}

	private void StickAxes(Vector2 pos)
	{
		// Rotation keeps the stick at the centre; Drag moves it by pos×dragRadius and stops there;
		// DragAndRotation does both.
		if (stickType == StickType.Rotation) {
            stickTransform.anchoredPosition = centerPosition;
        } else {
            stickTransform.anchoredPosition = pos * this.dragRadius + centerPosition;

            if (stickType == StickType.Drag) return;
		}

        // A zero vector is skipped so a centred stick keeps its last heading.
        if (Vector2.zero != pos)
        {
            // Angle about z: up (0,1) gives 0°, right (1,0) gives −90°.
            float angle = Mathf.Atan2(-pos.x, pos.y) * 180.0f / Mathf.PI;
            stickTransform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }
    }

    private void StandardAxes(Vector2 pos)
    {
        if (standardTransform == null) return;
        standardTransform.anchoredPosition = pos;
    }
}
