/*
 * Shows a banner announcing a base change and closes itself once its intro animation finishes.
 * SetComponent selects the empty-base variant and starts the animation, and ShowBaseLost or
 * ShowBaseSwap can then switch to another variant. Each variant turns exactly one of the three
 * content objects on and sets matching header and description texts. Update polls the animator
 * every frame and asks the forms manager to close this window when the clip is done.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseChangedDlg_UGUI : Form_UGUI
{
	/// <summary>
	/// Must match the literal hashed into animHash: GetAnimTime searches clips by this name, while
	/// Update compares against the hash.
	/// </summary>
	private const string animName = "quest_reward";

	private BaseChangedDlg_Controls	m_controls;
	private int						animHash = Animator.StringToHash("quest_reward");

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Main/Base_changed", FormLayer_UGUI.MAIN);
		m_controls = Panel.GetComponent<BaseChangedDlg_Controls>();
	}
	
	public override void SetComponent()
	{
		ShowEmptyBase();
		m_controls.m_introAnimator.Play(animHash);
	}

	public override void Update()
	{
		base.Update();

		AnimatorStateInfo stateInfo = m_controls.m_introAnimator.GetCurrentAnimatorStateInfo(0);
		if (animHash == stateInfo.shortNameHash)
		{
			// normalizedTime reaches 1 at the end of the clip's first pass, and waiting until no
			// transition is running keeps the window from closing mid-blend.
			if (1.0f <= stateInfo.normalizedTime && false == m_controls.m_introAnimator.IsInTransition(0))
			{
				m_controls.m_introAnimator.StopPlayback();
				NrTSingleton<FormsManager_UGUI>.Instance.CloseForm(WindowID);
			}
		}
	}

	public float GetAnimTime()
	{
		AnimationClip[] clips = m_controls.m_introAnimator.runtimeAnimatorController.animationClips;
		
		foreach (AnimationClip clip in clips)
		{
			if (animName == clip.name)
			{
				return clip.length;
			}
		}

		// Returns 0 when the controller has no clip of that name.
		return 0.0f;
	}
	
	public void ShowBaseLost()
	{
		MovePanelToBottom();
		m_controls.m_objBaseLost.SetActive(true);
		m_controls.m_objBaseSwap.SetActive(false);
		m_controls.m_objEmptyBase.SetActive(false);
		m_controls.m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203082");
		m_controls.m_txtDesc.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203083");
	}
	
	public void ShowBaseSwap()
	{
		MovePanelToBottom();
		m_controls.m_objBaseLost.SetActive(false);
		m_controls.m_objBaseSwap.SetActive(true);
		m_controls.m_objEmptyBase.SetActive(false);
		m_controls.m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203084");
		m_controls.m_txtDesc.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203085");
	}
	
	public void ShowEmptyBase()
	{
		m_controls.m_objBaseLost.SetActive(false);
		m_controls.m_objBaseSwap.SetActive(false);
		m_controls.m_objEmptyBase.SetActive(true);
		m_controls.m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203086");
		m_controls.m_txtDesc.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203087");
	}

	private void MovePanelToBottom()
	{
		RectTransform rectTrans = Panel.transform as RectTransform;

		if (null != rectTrans)
		{
			// Keeps x and sets only the y offset from the anchors to zero. A panel whose transform
			// is not a RectTransform is left where it is.
			Vector2 floaterPos = rectTrans.anchoredPosition;

			floaterPos.y = 0.0f;

			rectTrans.anchoredPosition = floaterPos;
		}
	}
}
