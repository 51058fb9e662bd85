/*
 * Lists every valid character kind that has pairing info as a toggleable button. On Go, it
 * downloads each still-selected character's main bundle, portrait bundle and skill icon bundles,
 * plus the effect bundles named by its animator's clip events, and writes a colored line to the
 * output field for each failure. Downloads run as coroutines on TsImmortal.bundleService and
 * report back through callbacks, so m_checkCount tracks completion: IncCount runs before each
 * download and DecCount in its callback. The first increment disables Go and Close. The return to
 * zero re-enables them, clears the status text and restores the useCache and safeBundleUnload
 * values that StartCheck saved.
 */
using System.Collections;
using System.Collections.Generic;
using DalvovioUtility;
using TsBundle;

using UnityEngine;
using UnityEngine.UI;

public class CharacterChecker_UGUI : Form_UGUI
{
	/// <summary>
	/// Selection state for each cloned button; shouldCheck starts true, so every character is
	/// checked until it is toggled off.
	/// </summary>
	private class CharEntry
	{
		public NrCharKindInfo info = null;
		public bool shouldCheck = true;
	}
	
	/// <summary>
	/// Two output line colors that alternate, picked by lines % 2.
	/// </summary>
	private readonly static Color[]					lineColors = new Color[2] {
		new Color(0.0f, 0.0f, 0.0f),
		new Color(0.3f, 0.3f, 0.3f),
	};

	/// <summary>
	/// Keyed by cloned button, so toggles and checks can find the character info behind each clone.
	/// </summary>
	private Dictionary<GameObject, CharEntry>		m_characterEntries = new Dictionary<GameObject, CharEntry>();
	/// <summary>
	/// Count of checks started but not yet finished; see IncCount and DecCount.
	/// </summary>
	private int										m_checkCount = 0;
	private bool									m_prevUseCache = false;
	private bool									m_prevSafeBundleUnload = false;

	private GameObject								charTemplate;

	private Button 									btnClose;

	private Button									btnGo;
	private Button 									btnToggle;

	private Text									txtChecking;
	private InputField								inputFieldOutput;
	private int										lines = 0;

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Debug/CharacterChecker", FormLayer_UGUI.MAIN);		
	}

	public override void SetComponent()
	{

		Transform[] all_transform = Panel.GetComponentsInChildren<Transform>(true);
		foreach (Transform tr in all_transform)
		{			
			switch (tr.name)
			{
			case "btn_close":
				btnClose = tr.GetComponent<Button>();
				break;			
			case "char_btn":
				charTemplate = tr.gameObject;
				break;
			case "btn_go":
				btnGo = tr.gameObject.GetComponent<Button>();
				break;
			case "btn_toggle":
				btnToggle = tr.gameObject.GetComponent<Button>();
				break;
			case "output":
				inputFieldOutput = tr.gameObject.GetComponent<InputField>();
				break;
			case "checking_text":
				txtChecking = tr.gameObject.GetComponent<Text>();
				break;
			}
		}

		if (btnClose != null)
		{
			btnClose.onClick.AddListener(OnCloseClick);
		}

		if (btnGo != null)
		{
			btnGo.onClick.AddListener(StartCheck);
		}

		if (btnToggle != null)
		{
			btnToggle.onClick.AddListener(OnToggleAll);
		}

		// set char button
		m_characterEntries.Clear();
		NrCharKindInfo[] chars = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfoArray();
		foreach (NrCharKindInfo thechar in chars)
		{
			if (thechar == null || !thechar.IsValid() || thechar.GetCHARKIND_PAIRINGINFO() == null)
			{
				continue;
			}

			GameObject obj = GameObject.Instantiate(charTemplate) as GameObject;
			CharEntry entry = new CharEntry { info = thechar };
			m_characterEntries[obj] = entry;

			obj.SetActive(true);
			obj.transform.SetParent(charTemplate.transform.parent);
			obj.transform.Find("char_name_txt").GetComponent<Text>().text = thechar.GetName();
			Button btn = obj.GetComponent<Button>();
			if (null != btn)
			{
				btn.onClick.AddListener(() => {
					// obj is declared inside the loop body, so each lambda captures its own clone.
					ToggleCharacter(obj);
				});
			}
		}
	}

	public override void Close()
	{
		// Close is ignored while a check runs, since IncCount disables btnClose; this requires
		// btnClose to exist.
		if (btnClose.interactable)
		{
			base.Close();
		}
	}

	void ToggleCharacter(GameObject characterObj)
	{
		if (!m_characterEntries.ContainsKey(characterObj))
		{
			return;
		}
		CharEntry entry = m_characterEntries[characterObj];
		// Deselected entries are drawn at half alpha and selected ones at full white.
		entry.shouldCheck = !entry.shouldCheck;
		if (entry.shouldCheck)
		{
			characterObj.GetComponent<Image>().color = Color.white;
		}
		else
		{
			characterObj.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
		}
	}

	void OnCloseClick()
	{
		Close();
	}

	void OnToggleAll()
	{
		// Inverts each entry on its own rather than setting all of them the same: 3 selected and 1
		// not becomes 1 selected and 3 not.
		foreach (KeyValuePair<GameObject, CharEntry> entry in m_characterEntries)
		{
			ToggleCharacter(entry.Key);
		}
	}

	void StartCheck()
	{
		// Go stays non-interactable while m_checkCount is above zero, so these saves capture the
		// values from before any run.
		m_prevUseCache = NrTSingleton<NrGlobalReference>.Instance.useCache;
		m_prevSafeBundleUnload = NrTSingleton<NrGlobalReference>.Instance.safeBundleUnload;
		NrTSingleton<NrGlobalReference>.Instance.useCache = true;
		NrTSingleton<NrGlobalReference>.Instance.safeBundleUnload = true;
		btnGo.StartCoroutine(OnCheck());
	}

	IEnumerator OnCheck()
	{
		inputFieldOutput.text = string.Empty;
		lines = 0;
		Transform parent = charTemplate.transform.parent;
		// Holds one count across the whole loop, so downloads that finish early cannot bring the
		// count to zero and end the run while later characters are still being started.
		IncCount();
		// Walks the clones in sibling order and skips the template; children that are not in
		// m_characterEntries are skipped in CheckCharacter.
		for (int i = 0, ict = parent.childCount; i < ict; i++)
		{
			GameObject currentObj = parent.GetChild(i).gameObject;
			if (currentObj == charTemplate)
			{
				continue;
			}

			// Each step only starts its downloads and returns, so this loop does not wait for any
			// download to finish.
			yield return CheckCharacter(currentObj);
		}
		DecCount();
		yield break;
	}

	IEnumerator CheckCharacter(GameObject obj)
	{
		if (!m_characterEntries.ContainsKey(obj))
		{
			yield break;
		}
		CharEntry entry = m_characterEntries[obj];
		if (!entry.shouldCheck)
		{
			yield break;
		}

		yield return CheckCharacterBundle(entry.info);
		yield return CheckCharacterPortrait(entry.info);
		yield return CheckCharacterSkillIcons(entry.info);
	}

	IEnumerator CheckCharacterBundle(NrCharKindInfo info)
	{
		txtChecking.text =  "Downloading main bundle: " + info.GetName () + "...";

		IncCount();
		string strpath = "characters/" + info.GetBundlePath();
		string strbundlepath = strpath;
		// On mobile, "_mobile" is appended unless it is already present: bundle path hero gives
		// characters/hero_mobile, then Option.extAsset is added.
		if (TsPlatform.IsMobile && !strpath.Contains("_mobile"))
		{
			strbundlepath += "_mobile";
		}

		WWWItem wItem = Holder.TryGetOrCreateBundle(strbundlepath + Option.extAsset, string.Empty);
		wItem.SetItemType(ItemType.ASSET_BUNDLE);
		wItem.SetProtocol(TsBundle.Protocol.ASSETBUNDLE_LZ4);

		// Effect checks started in this callback increment the count before its own DecCount, so
		// the count stays above zero until they finish too.
		TsImmortal.bundleService.StartCoroutine(DownloadItem(wItem, new UnityEngine.Events.UnityAction<WWWItem>((WWWItem wFinishedItem) => 
		{
			txtChecking.text =  "Checking main bundle: " + info.GetName () + "...";

			// A download that did not fail but yielded no main asset is also reported as a
			// failure.
			if (wFinishedItem.wiState == WWWItem.StateWI.FAIL ||  null == wFinishedItem.mainAsset)
			{
				WriteLine("Failed to load character bundle for \"" + info.GetName() + "\"");
			}
			else
			{
				// Assumes the main asset is a GameObject; the cast throws otherwise.
				CharacterAnimator ca = ((GameObject)wFinishedItem.mainAsset).GetComponentInChildren<CharacterAnimator>();
				if (null != ca)
				{
					foreach (CharacterAnimator.EventData ed in ca.Events)
					{
						// Only clip events name effects to check; each of the five effect fields
						// goes to CheckCharacterEffect, which skips empty or "None" names.
						if (AnimEventType.clip != ed.eventType)
						{
							continue;
						}
						CheckCharacterEffect(ed.targetFx, info, ed.clipName, ed);
						CheckCharacterEffect(ed.triggerFx, info, ed.clipName, ed);
						CheckCharacterEffect(ed.triggerProjectileFx, info, ed.clipName, ed);
						CheckCharacterEffect(ed.triggerProjectileHitFx, info, ed.clipName, ed);
						CheckCharacterEffect(ed.triggerProjectileHitStatusFx, info, ed.clipName, ed);
					}

				}
			}
			DecCount();
		})));
		yield break;
	}

	IEnumerator CheckCharacterPortrait(NrCharKindInfo info)
	{
		txtChecking.text =  "Downloading portrait bundle: " + info.GetName () + "...";

		IncCount();
		string ImageKey = info.GetPortraitFile1(-1);
		string strPath = UIImageBundleManager._ImagePath(UnityForms.eCharImageType.PORTRAIT);
		string strDownloadFilePath = string.Format ("{0}/{1}",
		                                            strPath,
		                                            ImageKey + NrTSingleton<UnityForms.UIDataManager>.Instance.AddFilePath);

		WWWItem wItem = Holder.TryGetOrCreateBundle(strDownloadFilePath + Option.extAsset, GameMessage.MsgHandler.HandleReturn<string>("UIBundleStackName"));
		wItem.SetItemType(ItemType.ASSET_BUNDLE);
		wItem.SetProtocol(TsBundle.Protocol.ASSETBUNDLE_LZ4);

		TsImmortal.bundleService.StartCoroutine(DownloadItem(wItem, new UnityEngine.Events.UnityAction<WWWItem>((WWWItem wFinishedItem) => 
		{
			txtChecking.text =  "Checking portrait bundle: " + info.GetName () + "...";

			// Only the FAIL state is checked here, not a null main asset.
			if (wFinishedItem.wiState == WWWItem.StateWI.FAIL)
			{
				WriteLine("Failed to load character portrait bundle for \"" + info.GetName() + "\"");
			}

			DecCount();
		})));
		yield break;
	}

	IEnumerator CheckCharacterSkillIcons(NrCharKindInfo info)
	{
		CHARKIND_ENHANCE enhancement = info.GetCHARKIND_ENHANCE();
		// Uses the last entry of m_vBaseInfo; if it yields null, no skill icons are checked.
		CHARKIND_ENHANCE_BASE enhanceBase = enhancement.GetEnhanceInfoBase(enhancement.m_vBaseInfo.Count - 1);
		if (null == enhanceBase)
		{
			yield break;	
		}
		CheckCharacterSkillIcon(info, enhanceBase.nAbility1ID);
		CheckCharacterSkillIcon(info, enhanceBase.nAbility2ID);
		CheckCharacterSkillIcon(info, enhanceBase.nAbility3ID);
		yield break;
	}

	private void CheckCharacterSkillIcon(
		NrCharKindInfo info,
		int abilityID)
	{
		// Ability IDs of -1 are skipped without touching the count.
		if (-1 == abilityID)
		{
			return;
		}
		txtChecking.text =  "Downloading skill \"" + abilityID.ToString() + "\" bundle: " + info.GetName() + "...";

		string texImageName = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillTexture(abilityID);

		// Returns before IncCount, so a skill with no texture leaves the count balanced.
		if (null == texImageName || 0 == texImageName.Length)
		{
			return;
		}

		IncCount();

		string b = UIImageBundleManager._ImagePath(UnityForms.eCharImageType.PORTRAIT);
		string c = string.Format( "ui/skills/{1}", b, texImageName + NrTSingleton<UnityForms.UIDataManager>.Instance.AddFilePath );
		// The bundle key is "ui/skills/" + texImageName + AddFilePath + Option.extAsset; a texture
		// named fire gives ui/skills/fire followed by both suffixes.
		WWWItem wItem = Holder.TryGetOrCreateBundle(c + Option.extAsset, GameMessage.MsgHandler.HandleReturn<string>("UIBundleStackName"));
		wItem.SetItemType(ItemType.ASSET_BUNDLE);
		wItem.SetProtocol(TsBundle.Protocol.ASSETBUNDLE_LZ4);

		TsImmortal.bundleService.StartCoroutine(DownloadItem(wItem, new UnityEngine.Events.UnityAction<WWWItem>((WWWItem wFinishedItem) => 
		{
			txtChecking.text =  "Checking skill \"" + abilityID.ToString() + "\" bundle: " + info.GetName() + "...";

			if (wFinishedItem.wiState == WWWItem.StateWI.FAIL)
			{
				WriteLine("Failed to load character skill \"" + abilityID.ToString() + "\" bundle for \"" + info.GetName() + "\"");
			}

			DecCount();
		})));
	}

	private void CheckCharacterEffect(
		string	effectName,
		NrCharKindInfo info,
		string	eventName,
		CharacterAnimator.EventData eventData)
	{
		// Checked before IncCount, so skipped names never need a matching DecCount.
		if (0 == effectName.Length || "None" == effectName)
		{
			return;
		}

		IncCount();
		txtChecking.text =  "Downloading effect \"" + effectName + "\" bundle: " + info.GetName() + " for event \"" + eventName + "\"...";

		string strpath = string.Format("effects/{0}", effectName);
		// An effect named fx_hit on mobile gives effects/fx_hit_mobile.
		if (TsPlatform.IsMobile && !strpath.Contains("_mobile"))
		{
			strpath += "_mobile";
		}

		WWWItem wItem = Holder.TryGetOrCreateBundle(strpath + Option.extAsset, GameMessage.MsgHandler.HandleReturn<string>("UIBundleStackName"));
		wItem.SetItemType(ItemType.ASSET_BUNDLE);
		wItem.SetProtocol(TsBundle.Protocol.ASSETBUNDLE_LZ4);

		TsImmortal.bundleService.StartCoroutine(DownloadItem(wItem, new UnityEngine.Events.UnityAction<WWWItem>((WWWItem wFinishedItem) => 
		{
			txtChecking.text =  "Checking effect \"" + effectName + "\" bundle: " + info.GetName() + " for event \"" + eventName + "\"...";

			if (wFinishedItem.wiState == WWWItem.StateWI.FAIL)
			{
				WriteLine("Failed to load character effect \"" + effectName + "\" bundle for \"" + info.GetName() + "\" for event \"" + eventName + "\"");
			}

			DecCount();
		})));
	}

	private void WriteLine(string line)
	{
		// A newline goes only between lines, so the text never starts with one.
		if (0 < inputFieldOutput.text.Length)
		{
			inputFieldOutput.text += '\n';
		}
		inputFieldOutput.text += RichTextHelper.WrapColor("- " + line, lineColors[lines % lineColors.Length]);
		lines++;
	}

	private void IncCount()
	{
		// The buttons are disabled only on the move from 0 to 1.
		if (0 == m_checkCount)
		{
			btnGo.interactable = false;
			btnClose.interactable = false;
		}
		m_checkCount++;
	}

	private void DecCount()
	{
		m_checkCount--;
		// Clamped at zero so an extra DecCount cannot leave the count negative and block the
		// reset.
		if (0 > m_checkCount)
		{
			m_checkCount = 0;
		}
		if (0 == m_checkCount)
		{
			btnGo.interactable = true;
			btnClose.interactable = true;
			txtChecking.text = string.Empty;

			NrTSingleton<NrGlobalReference>.Instance.useCache = m_prevUseCache;
			NrTSingleton<NrGlobalReference>.Instance.safeBundleUnload = m_prevSafeBundleUnload;
		}
	}

	/// <summary>
	/// Waits for the item download and then calls back with the same item whatever its outcome;
	/// callbacks read wiState to tell failure apart.
	/// </summary>
	public static IEnumerator DownloadItem(WWWItem wItem, UnityEngine.Events.UnityAction<WWWItem> callback)
	{
		yield return TsBundleService._DownloadPerItem(wItem, -1, false, false);
		callback(wItem);
	}
}
