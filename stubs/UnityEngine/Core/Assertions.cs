// Stand-in for the Unity engine (UnityEngine.Assertions): the namespace is imported by the code, which names nothing in it.
namespace UnityEngine.Assertions
{
	/// <summary>
	/// This stub has no members, unlike Unity's Assert, which has methods such as IsTrue and
	/// AreEqual.
	/// </summary>
	public static class Assert
	{
	}
}
