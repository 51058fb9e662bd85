using UnityEngine;

// The 3D model of a battle character: its root object with the bones the HP bar, hit texts and animator use.
public partial class Nr3DCharBase
{
	public const string HEAD_BONE = "Bone01 Head";
	// the bones the character animator looks up: head, hands and the props they hold, pelvis
	private static readonly string[] BONES = { HEAD_BONE, "Bone01 R Hand", "Bone01 L Hand", "Bone01 Prop1", "Bone01 Prop2", "Bone01 Pelvis" };

	private GameObject m_goRoot;

	public Nr3DCharBase(string name, object owner)
	{
		m_goRoot = new GameObject(name);
		foreach (string bone in BONES)
		{
			new GameObject(bone).transform.SetParent(m_goRoot.transform, false);
		}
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
