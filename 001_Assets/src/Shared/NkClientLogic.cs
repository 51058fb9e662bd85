using System.Collections.Generic;
using UnityEngine;
using Teldetec.Framework.Stage;

// The client's run state as the packet handlers set it: in the game world, ready for the server's answers,
// the server's tick, the sign-in platform, the OTP keys and the character picked on the map.
public class NkClientLogic
{
	private bool m_bGameWorld = false;
	private bool m_bReadyResponse = false;
	private bool m_bClearMiddleStage = false;
	private int m_nServerTickCount = 0;
	private float m_fServerTickTime = 0f;
	private int m_nAuthPlatformType = 0;
	private Dictionary<int, string> m_kOTPAuthKey = new Dictionary<int, string>();
	private NrCharBase m_kPickChar = null;

	private NkClientLogic()
	{
	}

	public void SetGameWorld(bool bGameWorld)
	{
		m_bGameWorld = bGameWorld;
	}

	public void SetReadyResponse(bool bReady)
	{
		m_bReadyResponse = bReady;
	}

	// in the game world and not in a battle
	public bool IsWorldScene()
	{
		if (!m_bGameWorld)
		{
			return false;
		}
		Scene.Type scene = Scene.CurScene;
		return scene != Scene.Type.BATTLE && scene != Scene.Type.INFINITY_BATTLE && scene != Scene.Type.INFINITY_BATTLE_READY;
	}

	public bool IsMovable()
	{
		return m_bReadyResponse && IsWorldScene();
	}

	public bool IsEffectEnable()
	{
		return IsWorldScene();
	}

	// the battle in the middle of the stage is over: the stage goes on without it
	public void SetClearMiddleStage()
	{
		m_bClearMiddleStage = true;
		m_kPickChar = null;
		NmMotionBlurLoading.LeaveBattle();
	}

	public void SetServerTickCount(int nTickCount)
	{
		m_nServerTickCount = nTickCount;
		m_fServerTickTime = Time.realtimeSinceStartup;
	}

	public int GetAuthPlatformType()
	{
		return m_nAuthPlatformType;
	}

	public void SetOTPAuthKey(int nOTPRequestType, string strKey)
	{
		if (string.IsNullOrEmpty(strKey))
		{
			m_kOTPAuthKey.Remove(nOTPRequestType);
		}
		else
		{
			m_kOTPAuthKey[nOTPRequestType] = strKey;
		}
	}

	public void SetPickChar(NrCharBase kChar)
	{
		m_kPickChar = kChar;
		m_bClearMiddleStage = false;
	}

	// objects of the mobile bundles seen in the editor: their materials take the editor's shader of the same name
	public void SetEditorShaderConvert(ref GameObject go)
	{
		if (go == null)
		{
			return;
		}
		foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>(true))
		{
			foreach (Material material in renderer.sharedMaterials)
			{
				if (material != null && material.shader != null)
				{
					material.shader = Shader.Find(material.shader.name);
				}
			}
		}
	}
}
