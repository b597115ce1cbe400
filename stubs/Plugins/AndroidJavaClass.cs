// Stands in for Unity's AndroidJavaClass: UnityPlayer's currentActivity is the activity stand-in.
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return (fieldName == "currentActivity") ? (FieldType)(object)new AndroidJavaObject() : default(FieldType);
		}
	}
}
