using UnityEngine;

// The 3D model of a battle character: its root object with the head bone the HP bar and hit texts follow.
public partial class Nr3DCharBase
{
	public const string HEAD_BONE = "Bone01 Head";

	private GameObject m_goRoot;

	public Nr3DCharBase(string name, object owner)
	{
		m_goRoot = new GameObject(name);
		GameObject head = new GameObject(HEAD_BONE);
		head.transform.SetParent(m_goRoot.transform, false);
		AttachAnimator(owner);
	}

	partial void AttachAnimator(object owner);

	public GameObject GetRootGameObject()
	{
		return m_goRoot;
	}

	public void Release()
	{
		if (m_goRoot != null)
		{
			Object.Destroy(m_goRoot);
			m_goRoot = null;
		}
	}
}
