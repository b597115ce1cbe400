/*
 * Virtual joystick: a press and drag set Position, which is the touch offset from a centre point,
 * clamped to a radius and scaled into the unit disc. Input arrives through the OnPress and OnDrag
 * message methods, which read the touch from UICamera.lastWorldPosition. ClickFixing moves both
 * sprites and the centre to the press point, while PositionFixing keeps the centre where the stick
 * started. Release returns the sprites to that start and zeroes Position. StickType picks whether
 * the stick sprite moves, rotates to face the input, or both.
 */
using UnityEngine;

public class UIJoystick : MonoBehaviour {
	
	public enum ControlType {
		PositionFixing = 0, 
		ClickFixing = 1, 
	}
	
	public enum StickType {
		Drag = 0, 
		Rotation = 1, 
		DragAndRotation = 2, 
	}

	public UISprite			stickSprite;
	public UISprite			standardSprite;

	/// <summary>
	/// Radii are in local units; they are multiplied by the stick's lossyScale.z so they can be
	/// compared with world-space touch positions.
	/// </summary>
	public float			dragMaxRadius		= 150.0f;
    public float            stickOffsetRadius   = 80.0f;
	public bool				startStickMaxRadius;

	public ControlType		controlType;
	public StickType		stickType;
	
	
	private Vector3			resetPosition		= Vector3.zero;
	private Vector3			standardPos			= Vector3.zero;
	private Vector2			touchPos			= Vector2.zero;
	
	
	private bool			_isStickMaxRadius;
	
	/// <summary>
	/// Set-only. It picks dragMaxRadius when true or stickOffsetRadius when false as the clamp
	/// radius, for example 150 or 80 at a scale of 1.
	/// </summary>
	public bool				isStickMaxRadius
	{
		set
		{
			if (value)
			{
				targetStickRadius 	= this.dragMaxRadius;
			}
			else
			{
				targetStickRadius 	= this.stickOffsetRadius;
			}
			targetStickRadius 		*= this.stickSprite.cachedTransform.lossyScale.z;
			this._isStickMaxRadius	= value;
		}
	}
	
	private float			targetStickRadius;
	/// <summary>
	/// With the defaults and scale 1 this is 150 - 80 = 70, the distance the base sprite follows in
	/// max-radius mode.
	/// </summary>
	private float			targetStanderdRadius;
	
	private Vector2			_position; 
	public  Vector2			Position {get { return _position; }}
	
	
	void Start ()
	{
		_position			= Vector2.zero;
		
		// The stick's starting world position is where release sends both sprites, and it is the
		// centre until a ClickFixing press moves it.
		resetPosition		= standardPos = stickSprite.cachedTransform.position;
		
		// Set in Start because the setter reads stickSprite's scale; until then the clamp radius
		// is 0.
		isStickMaxRadius	= startStickMaxRadius;
		
		targetStanderdRadius	= (dragMaxRadius - stickOffsetRadius) * stickSprite.cachedTransform.lossyScale.z;
	}
	
	void OnDrag (Vector2 delta)
	{
		touchPos	= UICamera.lastWorldPosition;
		UpdateAxes();
	}
	
	void OnPress (bool isPress)
	{
		if (isPress)
		{
			touchPos 	= UICamera.lastWorldPosition;

			if (controlType == ControlType.ClickFixing)
			{
				stickSprite.cachedTransform.position	= touchPos;
				standardSprite.cachedTransform.position	= touchPos;
				standardPos								= stickSprite.cachedTransform.position;
			}

			// Both sprites dim to 0.2 while pressed and return to 1 on release.
			float alpha = 0.2f;
			stickSprite.alpha 		= alpha;
			standardSprite.alpha 	= alpha;
			
			UpdateAxes();
		}
		else
		{
			_position					= Vector2.zero;
			
			stickSprite.cachedTransform.position	= resetPosition;
			standardSprite.cachedTransform.position	= resetPosition;
			
			float alpha = 1.0f;
			stickSprite.alpha				= alpha;
			standardSprite.alpha			= alpha;
		}
	}


	void UpdateAxes ()
	{
		Vector2 delta 	= touchPos - (Vector2)standardPos;
		// Example: with radius 80, a touch 160 units right of centre clamps to (80,0), giving
		// Position (1,0); a touch 40 units right gives (0.5,0).
		Vector2 clampedDelta	= Vector2.ClampMagnitude (delta, targetStickRadius);
		_position 		= new Vector2(clampedDelta.x / targetStickRadius, clampedDelta.y / targetStickRadius);
		StickAxes(_position);
	}

	void StickAxes (Vector2 pos)
	{
		if (stickType != StickType.Rotation)
		{
            stickSprite.cachedTransform.position = (Vector3)(pos * targetStickRadius) + standardPos;
			if (_isStickMaxRadius)
			{
                // In max-radius mode the base trails the stick. Pushing fully right with radii 150
                // and 70 puts the stick 150 units and the base 70 units from the centre.
                standardSprite.cachedTransform.position = (Vector3)(pos * targetStanderdRadius) + standardPos;
			}
		}

		if (stickType != StickType.Drag)
		{
			// Gives angle 0 when pushing up and 90 when pushing left, since (-1,0) yields
			// atan2(1,0); the stick then rotates about Z to face the input.
			float angle                          = Mathf.Atan2(-pos.x, pos.y) * Mathf.Rad2Deg;
			stickSprite.cachedTransform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
		}
	}
}
