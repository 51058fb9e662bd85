// Stand-in for the Unity engine (UnityEngine.GUISkin): an immediate-mode GUI style asset; the code only declares a field of it.
namespace UnityEngine
{
	/// <summary>
	/// This stub derives from Object and has no members, unlike Unity's GUISkin, a ScriptableObject
	/// that holds styles.
	/// </summary>
	public class GUISkin : Object
	{
	}
}
