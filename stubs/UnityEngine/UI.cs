// Stand-in for the few uGUI types the code uses (UnityEngine.UI and UnityEngine.EventSystems); they keep their values.
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public class BaseEventData { }
	public class PointerEventData : BaseEventData
	{
		public Vector2 position { get; set; }
		public Camera pressEventCamera { get; set; }
	}
	public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
	public class Graphic : EventSystems.UIBehaviour
	{
		public Color color = Color.white;
	}
	public class MaskableGraphic : Graphic { }
	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		public void SetNativeSize() { }
	}
	public class Text : MaskableGraphic
	{
		public string text;
	}
	public class Selectable : EventSystems.UIBehaviour { }
}

namespace UnityEngine
{
	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			// Ignores the camera and always returns true; Unity casts a ray from the camera onto
			// the rectangle's plane.
			localPoint = rect.InverseTransformPoint(screenPoint);
			return true;
		}
	}
}
