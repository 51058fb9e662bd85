/*
 * Keeps a floating health bar above one battle character in step with its HP, shield and status
 * effects. Set binds the character and seeds the bar; Update then runs each frame, moving the
 * panel to the cached head position, advancing a one-second slider tween and firing any HP
 * refreshes queued with a delay. UpdateHP either sets the sliders at once while the panel is
 * inactive or starts a tween from the current slider values, which UpdateHPAni plays shield first,
 * then HP. AddBuff and RemoveBuff share three visible status slots with an overflow dictionary
 * ordered by priority, and a static list lets a revived character find its old bar by SolID.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using NSDefine;
using UnityEngine.UI;
using StageHelper;


public class Battle_HpDlg_UGUI : Form_UGUI
{
    private const int MAX_SKILL_BUFFICON = 5;
    private const int MAX_IMMUNE_ICON = 1;
    /// <summary>
    /// HTML colour strings parsed by ChangeColor for the HP fill: above half the bar is green,
    /// above a quarter yellow, otherwise red.
    /// </summary>
    public const string green = "#31AA96FF";
    public const string yellow = "#FFDE52FF";
    public const string red = "#C1392DFF";

    private Slider mHPSlider;
    private Image mHPSliderFill;
    private Slider mShieldSlider;
    private Image mShieldSliderFill;
    private Text mLevelText;
    private Image m_classIcon;
    private GameObject mBuffUp;
    private GameObject mBuffDown;
    private GameObject mShieldIcon;
    private Animator m_levelClassAnimator;
    private Button m_btnFlip;

    /// <summary>
    /// Flip state for FlipIcon: animatorActive stays false until the first flip enables the
    /// animator, and levelToClass picks which flip clip plays next.
    /// </summary>
    private bool levelToClass = true;
    private bool animatorActive = false;

    /// <summary>
    /// Bound by Set; the methods reach the character through CastedTarget, so they need Set to have
    /// run first.
    /// </summary>
    private TsWeakReference<NkBattleChar> m_TargetChar;

    /// <summary>
    /// Tween state, with HP and shield stored as fractions of MAXHP (0 to 1) while the sliders use
    /// a 0 to 100 scale. An fAniStartTime of zero means no tween is running.
    /// </summary>
    private float MAXHP;
    private float fAniStartHP;
    private float fAniEndHP;
    private float fAniStartShield;
    private float fAniEndShield;
    private float fAniStartTime = 0.0f;

    private bool m_bIsEnemy = false;
    /// <summary>
    /// Stays -1 until Set stores the character's SolID; GetReviveHPBar matches on it.
    /// </summary>
    private long m_SolID = -1;


    /// <summary>
    /// Vector3.zero marks the head position as not yet computed, so SetHeadPos fills it only once
    /// and UpdatePosition reads it every frame.
    /// </summary>
    private Vector3 m_headPos = Vector3.zero;

    private List<GameObject> m_liBuffUp = new List<GameObject>();
    private List<GameObject> m_liBuffDown = new List<GameObject>();

    /// <summary>
    /// Pending delayed refreshes from UpdateHP(hitDelay); Update adds frame time to each entry and
    /// calls UpdateHP once its delay has passed.
    /// </summary>
    private List<QueuedUpdate> _queuedUpdates = new List<QueuedUpdate>();
    private class QueuedUpdate
    {
        public float delay;
        public float time;
    }

    /// <summary>
    /// A status group pushed out of, or never given, a visible slot, kept with its stack count so
    /// it can be promoted later.
    /// </summary>
    struct StoredStatusIcon
    {
        public int numBuff;
        public int priority;
        public string iconStr;
        public StoredStatusIcon(int nBuff, int p, string ico)
        {
            numBuff = nBuff;
            priority = p;
            iconStr = ico;
        }
    }

    /// <summary>
    /// One visible status slot; groupId -1 marks it empty, and numBuff counts how many applications
    /// of that group are active.
    /// </summary>
    struct HpStatusIcon
    {
        public int numBuff;
        public int groupId;
        public int priority;
        public Image icon;
        public string strIcon;
    }

    /// <summary>
    /// Three slots, bound in SetComponent to the status children named 1, 2 and 3.
    /// </summary>
    private HpStatusIcon[] m_statusIcons = new HpStatusIcon[] {
        new HpStatusIcon { numBuff = 0, groupId = -1, priority = -1, icon = null, strIcon = string.Empty},
        new HpStatusIcon { numBuff = 0, groupId = -1, priority = -1, icon = null, strIcon = string.Empty},
        new HpStatusIcon { numBuff = 0, groupId = -1, priority = -1, icon = null, strIcon = string.Empty},
    };
    /// <summary>
    /// Overflow groups keyed by groupId, with counts merged per group by StoreUnusedBuff.
    /// </summary>
    private Dictionary<int, StoredStatusIcon> m_storedIcons = new Dictionary<int, StoredStatusIcon>();

    /// <summary>
    /// Shared by every health bar: bars whose character died, searched by SolID when that character
    /// is revived.
    /// </summary>
    private static List<Battle_HpDlg_UGUI> deadHPBars = new List<Battle_HpDlg_UGUI>();

    public long SolID
    {
        get
        {
            return m_SolID;
        }
    }

    /// <summary>
    /// SetAsFirstSibling puts the bar first in its parent's child order, so later siblings draw
    /// over it.
    /// </summary>
    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/GUI/Battle/Battle_health_bar", FormLayer_UGUI.BACKGROUND);
        Panel.transform.SetAsFirstSibling();
        AlwaysUpdate = true;
    }

    /// <summary>
    /// Binds child widgets by name across the whole hierarchy, inactive ones included; the hp
    /// branch resolves its parts by path under that child. The HP slider starts full and the shield
    /// empty.
    /// </summary>
    public override void SetComponent()
    {
        foreach (Transform obj in Panel.GetComponentsInChildren<Transform>(true))
        {
            switch (obj.name)
            {
                case "hp":
                    m_levelClassAnimator = obj.Find("base").GetComponent<Animator>();
                    mLevelText = obj.Find("base/lvl").GetComponent<Text>();
                    m_classIcon = obj.Find("base/class_icon").GetComponent<Image>();
                    mShieldIcon = obj.Find("base/icon").gameObject;
                    mHPSlider = obj.Find("bar").GetComponent<Slider>();
                    mShieldSlider = obj.Find("shield_bar").GetComponent<Slider>();
                    mHPSliderFill = mHPSlider.transform.Find("fill").GetComponent<Image>();
                    mShieldSliderFill = mShieldSlider.transform.Find("fill").GetComponent<Image>();
                    mHPSlider.value = 100.0f;
                    mShieldSlider.value = 0.0f;
                    break;

                case "status":
                    m_statusIcons[0].icon = obj.Find("1").GetComponent<Image>();
                    m_statusIcons[1].icon = obj.Find("2").GetComponent<Image>();
                    m_statusIcons[2].icon = obj.Find("3").GetComponent<Image>();
                    break;

                case "btn": m_btnFlip = obj.GetComponent<Button>(); break;
            }
        }

        // Clicking the bar's button is handled as clicking its character.
        m_btnFlip.onClick.AddListener(OnClickLevel);
    }

    /// <summary>
    /// Binds the bar to a character: caches max HP and the enemy flag, fills the level text and
    /// class icon, seeds the sliders through UpdateHP and stores the SolID. Hide is called last,
    /// after UpdateHP may have called Show.
    /// </summary>
    public void Set(NkBattleChar pkTarget)
    {
        m_TargetChar = pkTarget;
        MAXHP = m_TargetChar.CastedTarget.GetMaxHP(false);
        m_bIsEnemy = !(m_TargetChar.CastedTarget.Ally == eBATTLE_ALLY.ALLY);

        mLevelText.text = pkTarget.GetSoldierInfo().GetLevel().ToString();
        m_classIcon.sprite = SpriteSheetCommon.GetClassSprite(pkTarget.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE);

        UpdateHP();

        m_SolID = pkTarget.GetSolID();

        Hide();
    }

    /// <summary>
    /// Parses an HTML colour such as green and applies it; the Unity bool test on img skips a null
    /// or destroyed image.
    /// </summary>
    public static void ChangeColor(Image img, string str)
    {
        Color newColor = new Color();
        ColorUtility.TryParseHtmlString(str, out newColor);
        if (img)
        {
            img.color = newColor;
        }
    }

    /// <summary>
    /// Starts a one-second HP tween from the character's current HP, capped at MAXHP, to the given
    /// nHP. With MAXHP 200, current HP 150 and nHP 100 the slider goes from 75 to 50. A differing
    /// nHP is only logged; the character's HP is not changed here.
    /// </summary>
    public void UpdateHpFromRestart(int nHP)
    {
        float HP = m_TargetChar.CastedTarget.GetSoldierInfo().GetHP();
        if (HP > MAXHP)
        {
            HP = MAXHP;
        }
        fAniStartHP = HP / MAXHP;

        HP = nHP;
        fAniEndHP = HP / MAXHP;

        fAniStartTime = Time.time;


        if (nHP != m_TargetChar.CastedTarget.GetSoldierInfo().GetHP())
        {
            Debug.Log("Error detected (HP): " + m_TargetChar.CastedTarget.GetSoldierInfo().GetName() + " c("
                + m_TargetChar.CastedTarget.GetSoldierInfo().GetHP() + ")/s(" + nHP + ")");
        }
    }

    /// <summary>
    /// Computes the bar's world anchor once, above the head bone, and only for characters of the
    /// current battle wave or with wave index -1. The offset grows as the root's x falls: at x =
    /// 10, diff = (42 - 10 - 1.75) / 2.25 * 0.04 ≈ 0.538, so the anchor sits 0.838 above the bone
    /// and 0.938 along z, negated for allies.
    /// </summary>
    public void SetHeadPos()
    {
        if (m_headPos != Vector3.zero) return;

        if (m_TargetChar.CastedTarget.Waveindex != Battle.BATTLE.m_nBattleContinueCount && m_TargetChar.CastedTarget.Waveindex != -1) return;

        Nr3DCharBase br = m_TargetChar.CastedTarget.Get3DChar();
        float diff = 42 - br.GetRootGameObject().transform.position.x - 1.75f; // Intentionally put literals
        diff /= 2.25f;
        diff *= 0.04f;

        float baseZ = (0.4f + diff);
        if (m_TargetChar.CastedTarget.Ally == eBATTLE_ALLY.ALLY)
        {
            baseZ *= -1.0f;
        }
        Vector3 dif = new Vector3(0, 0.3f + diff, baseZ);
        Transform pkAttachBone = CharacterAnimator.FindChildTransform(br.GetRootGameObject().transform, "Bone01 Head");
        m_headPos = pkAttachBone.position + dif;

        UpdatePosition();
    }

    /// <summary>
    /// Does nothing until the 3D model is ready; then picks up any change in the character's max
    /// HP, so later fractions use the new value, and moves the panel to the screen point of the
    /// cached head position.
    /// </summary>
    public void UpdatePosition()
    {
        if (null == m_TargetChar) return;
        if (!m_TargetChar.CastedTarget.IsReady3DModel()) return;
        if (MAXHP != m_TargetChar.CastedTarget.GetMaxHP(false))
            MAXHP = m_TargetChar.CastedTarget.GetMaxHP(false);

        // Worldtransform to UI-position conversion
        Vector3 position = m_headPos;

        // Setting position of screen damage UI
        Vector3 temp = GUICamera.WorldToEZ(position);
        temp.y = -temp.y;
        // Keeps the panel's own depth so only its x and y follow the character.
        temp.z = Panel.transform.position.z;

        Panel.transform.position = temp;
    }

    /// <summary>
    /// Plays the tween started by UpdateHP over one second. A changing shield animates first; when
    /// its second ends, the timer restarts for a pending HP change, otherwise the state is cleared
    /// and UpdateHP refreshes. For example shield 0.3 to 0 with HP 0.8 to 0.6 gives one second of
    /// shield shrinking, the shield widgets hidden, then one second of HP going from 80 to 60. The
    /// fill colour is re-chosen every frame the timer is set.
    /// </summary>
    public void UpdateHPAni()
    {
        if (fAniStartTime != 0.0f)
        {
            if ((Time.time - fAniStartTime) < 1.0f)
            {
                float t = (Time.time - fAniStartTime) / 1.0f;
                if (fAniStartShield != fAniEndShield)
                {
                    // While the shield moves, the shield bar and icon take the place of the level
                    // text and class icon.
                    mShieldSlider.gameObject.SetActive(true);
                    mShieldIcon.SetActive(true);
                    mLevelText.gameObject.SetActive(false);
                    m_classIcon.gameObject.SetActive(false);
                    var shield = Mathf.Lerp(fAniStartShield, fAniEndShield, t);
                    mShieldSlider.value = shield * 100.0f;
                }
                else if (fAniStartHP != fAniEndHP)
                {
                    var HP = Mathf.Lerp(fAniStartHP, fAniEndHP, t);
                    mHPSlider.value = HP * 100.0f;
                }
            }
            else
            {
                if (fAniStartShield != fAniEndShield)
                {
                    if (fAniEndShield <= 0.0f)
                    {
                        mShieldSlider.value = 0.0f;
                        mShieldSlider.gameObject.SetActive(false);
                        mShieldIcon.SetActive(false);
                        mLevelText.gameObject.SetActive(true);
                        m_classIcon.gameObject.SetActive(true);
                    }
                    fAniStartShield = 0.0f;
                    fAniEndShield = 0.0f;

                    if (fAniStartHP != fAniEndHP)
                    {
                        fAniStartTime = Time.time;
                    }
                    else
                    {
                        fAniEndHP = 0.0f;
                        fAniStartHP = 0.0f;
                        fAniStartTime = 0.0f;
                        UpdateHP();
                    }
                }
                else if (fAniStartHP != fAniEndHP)
                {
                    // An HP tween ending at zero empties the bar and hides it.
                    if (fAniEndHP <= 0.0f)
                    {
                        mHPSlider.value = 0.0f;
                        Hide();
                    }
                    fAniStartShield = 0.0f;
                    fAniEndShield = 0.0f;
                    fAniEndHP = 0.0f;
                    fAniStartHP = 0.0f;
                    fAniStartTime = 0.0f;
                    UpdateHP();
                }
            }

            // Bands use the slider's 0 to 100 value: 60 is green, 40 yellow, and exactly 25 red.
            if (mHPSlider.value > 50.0f)
            {
                ChangeColor(mHPSliderFill, green);
            }
            else if (mHPSlider.value > 25.0f)
            {
                ChangeColor(mHPSliderFill, yellow);
            }
            else
            {
                ChangeColor(mHPSliderFill, red);
            }
        }
    }

    /// <summary>
    /// Refreshes the bar from the character's current HP and shield. A positive hitDelay only
    /// queues the refresh for Update to run later. Otherwise the bar is shown when no skill is
    /// playing and HP is above zero; an active panel then tweens from the current slider values,
    /// while an inactive one is set at once.
    /// </summary>
    public void UpdateHP(float hitDelay = 0.0f)
    {
        if (hitDelay > 0.0f)
        {
            QueuedUpdate qu = new QueuedUpdate();
            qu.delay = hitDelay;
            qu.time = 0.0f;
            _queuedUpdates.Add(qu);
            return;
        }

        float HP = m_TargetChar.CastedTarget.GetSoldierInfo().GetHP();
        float Shield = m_TargetChar.CastedTarget.GetSoldierInfo().GetShield();

        // Fractions of MAXHP: with MAXHP 400, HP 300 and shield 100, hp is 0.75 and shield 0.25.
        float hp = HP / MAXHP;
        float shield = Shield / MAXHP;

        if (!Battle.BATTLE.IsPerformingSkill && HP > 0)
        {
            Show();
        }

        if (HP > MAXHP)
        {
            HP = MAXHP;
        }
        if (Shield > MAXHP)
        {
            Shield = MAXHP;
        }

        if (Panel != null && Panel.activeInHierarchy)
        {
            fAniStartHP = mHPSlider.value / 100.0f;
            fAniEndHP = hp;
            fAniStartShield = mShieldSlider.value / 100.0f;
            fAniEndShield = shield;
            fAniStartTime = Time.time;
        }
        else
        {
            if (mHPSlider != null)
            {
                mHPSlider.value = hp * 100.0f;
            }

            if (mShieldSlider != null)
            {
                mShieldSlider.value = shield * 100.0f;
            }

            // Same colour bands as UpdateHPAni, on the 0 to 1 fraction: exactly 0.5 is yellow.
            if (hp > 0.5f)
            {
                ChangeColor(mHPSliderFill, green);
            }
            else if (hp > 0.25f)
            {
                ChangeColor(mHPSliderFill, yellow);
            }
            else
            {
                ChangeColor(mHPSliderFill, red);
            }

            if (HP <= 0.0f)
            {
                Hide();
            }

            // With no shield the level text and class icon show; with any shield the shield bar
            // and icon replace them.
            if (Shield <= 0.0f)
            {
                mShieldSlider.gameObject.SetActive(false);
                mShieldIcon.SetActive(false);
                mLevelText.gameObject.SetActive(true);
                m_classIcon.gameObject.SetActive(true);
            }
            else
            {
                mShieldSlider.gameObject.SetActive(true);
                mShieldIcon.SetActive(true);
                mLevelText.gameObject.SetActive(false);
                m_classIcon.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Order matters: position first, then the running tween, then queued refreshes, whose UpdateHP
    /// may start a new tween that advances from the next frame.
    /// </summary>
    public override void Update()
    {
        base.Update();

        UpdatePosition();
        UpdateHPAni();

        if (_queuedUpdates.Count > 0)
        {
            float deltaTime = Time.deltaTime;

            // The index advances only when nothing is removed, so the entry that shifts into slot
            // i is checked in the same pass. With delays 0.2 and 0.5, the first fires once 0.2 s
            // of frame time has passed and the second 0.3 s later.
            for (int i = 0; i < _queuedUpdates.Count;)
            {
                QueuedUpdate qu = _queuedUpdates[i];

                qu.time += deltaTime;
                if (qu.time >= qu.delay)
                {
                    UpdateHP();
                    _queuedUpdates.RemoveAt(i);
                }
                else
                    i++;
            }
        }
    }

    /// <summary>
    /// Shows a status icon for the ability's group. Entries with no notification, a negative
    /// priority, an empty icon name or no sprite are skipped. A group already in a slot just counts
    /// up; otherwise it takes the first empty slot. When all three are full, a lower priority
    /// number wins: among slots whose priority is greater than the new one, the greatest is moved
    /// to storage and replaced; if none qualifies, the new group is stored instead.
    /// </summary>
    public void AddBuff(GAME.eBATTLESKILL_DETAIL_CODE detailCode)
    {
        ABILITY_NOTIF sAbilityValue = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityNotif(detailCode);
        if (sAbilityValue == null || sAbilityValue.m_nPriority < 0)
            return;

        if (sAbilityValue.m_szIcon == string.Empty ||
            sAbilityValue.m_szIcon == String.Empty)
            return;

        Sprite icon = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(sAbilityValue.m_szIcon, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
        if (icon != null)
        {
            for (int i = 0; i < m_statusIcons.Length; ++i)
            {
                if (m_statusIcons[i].groupId == sAbilityValue.m_nGroupId)
                {
                    m_statusIcons[i].numBuff++;
                    return;
                }
            }

            int highestPriority = -1;
            int highestValue = int.MinValue;
            for (int i = 0; i < m_statusIcons.Length; ++i)
            {
                // Empty case.
                if (m_statusIcons[i].groupId == -1)
                {
                    m_statusIcons[i].groupId = sAbilityValue.m_nGroupId;
                    m_statusIcons[i].numBuff = 1;
                    m_statusIcons[i].priority = sAbilityValue.m_nPriority;
                    m_statusIcons[i].icon.sprite = icon;
                    m_statusIcons[i].strIcon = sAbilityValue.m_szIcon;

                    m_statusIcons[i].icon.gameObject.SetActive(true);
                    return;
                }
                else
                {
                    // Example: slot priorities 2, 5 and 3 with a new priority 4 pick slot 1
                    // (priority 5); a new priority 6 finds no candidate and goes to storage.
                    if (m_statusIcons[i].priority > sAbilityValue.m_nPriority
                        && m_statusIcons[i].priority > highestValue)
                    {
                        highestPriority = i;
                        highestValue = m_statusIcons[i].priority;
                    }
                }
            }

            // All slots are full, check if we can kick a different priority.
            if (highestPriority != -1)
            {
                // Store the old one.
                StoreUnusedBuff(m_statusIcons[highestPriority].groupId, m_statusIcons[highestPriority].priority,
                                m_statusIcons[highestPriority].strIcon, m_statusIcons[highestPriority].numBuff);

                m_statusIcons[highestPriority].groupId = sAbilityValue.m_nGroupId;
                m_statusIcons[highestPriority].numBuff = 1;
                m_statusIcons[highestPriority].priority = sAbilityValue.m_nPriority;
                m_statusIcons[highestPriority].icon.sprite = icon;
                m_statusIcons[highestPriority].strIcon = sAbilityValue.m_szIcon;
            }
            else
            {
                // Store the new one.
                StoreUnusedBuff(sAbilityValue.m_nGroupId, sAbilityValue.m_nPriority, sAbilityValue.m_szIcon, 1);
            }
        }
    }

    /// <summary>
    /// Adds num to a stored group's count, or stores a new entry; an existing entry keeps its first
    /// priority and icon.
    /// </summary>
    public void StoreUnusedBuff(int groupId, int priority, string icon, int num)
    {
        // Try to find the existing one.
        if (m_storedIcons.ContainsKey(groupId))
        {
            // StoredStatusIcon is a struct, so the copy read from the dictionary must be written
            // back for the new count to stick.
            StoredStatusIcon storedIcon = m_storedIcons[groupId];
            storedIcon.numBuff += num;
            m_storedIcons[groupId] = storedIcon;
        }
        else
        {
            m_storedIcons.Add(groupId, new StoredStatusIcon(num, priority, icon));
        }
    }

    /// <summary>
    /// Undoes one AddBuff for the ability's group, with the same skip rules. A slot whose count
    /// reaches zero takes over the stored group with the smallest priority number, including its
    /// whole count, or else is cleared and its icon hidden. A group found only in storage is
    /// counted down and dropped at zero; a group found nowhere is logged as an error.
    /// </summary>
    public void RemoveBuff(GAME.eBATTLESKILL_DETAIL_CODE detailCode)
    {
        ABILITY_NOTIF sAbilityValue = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityNotif(detailCode);
        if (sAbilityValue == null || sAbilityValue.m_nPriority < 0)
            return;

        if (sAbilityValue.m_szIcon == string.Empty ||
            sAbilityValue.m_szIcon == String.Empty)
            return;

        for (int i = 0; i < m_statusIcons.Length; ++i)
        {
            if (m_statusIcons[i].groupId == sAbilityValue.m_nGroupId)
            {
                m_statusIcons[i].numBuff--;

                if (m_statusIcons[i].numBuff <= 0)
                {
                    // Swap to the highest priority we have stored.
                    if (m_storedIcons.Count > 0)
                    {
                        int highestPriority = int.MaxValue;
                        int groupId = -1;

                        // Only a strictly smaller priority replaces the pick, so on ties the first
                        // entry the dictionary enumeration reaches is kept.
                        foreach (KeyValuePair<int, StoredStatusIcon> kvp in m_storedIcons)
                        {
                            if (kvp.Value.priority < highestPriority)
                            {
                                highestPriority = kvp.Value.priority;
                                groupId = kvp.Key;
                            }
                        }

                        StoredStatusIcon highest = m_storedIcons[groupId];

                        m_statusIcons[i].numBuff = highest.numBuff;
                        m_statusIcons[i].priority = highest.priority;
                        m_statusIcons[i].groupId = groupId;
                        m_statusIcons[i].strIcon = highest.iconStr;
                        m_statusIcons[i].icon.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(highest.iconStr,
                                                                     SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
                        m_storedIcons.Remove(groupId);
                    }
                    else
                    {
                        m_statusIcons[i].numBuff = 0;
                        m_statusIcons[i].groupId = -1;
                        m_statusIcons[i].priority = -1;
                        m_statusIcons[i].strIcon = string.Empty;
                        m_statusIcons[i].icon.gameObject.SetActive(false);
                    }


                }
                return;
            }
        }

        // Check stored ones.
        if (m_storedIcons.ContainsKey(sAbilityValue.m_nGroupId))
        {
            StoredStatusIcon ssi = m_storedIcons[sAbilityValue.m_nGroupId];
            ssi.numBuff--;
            if (ssi.numBuff <= 0)
            {
                m_storedIcons.Remove(sAbilityValue.m_nGroupId);
            }
            else
            {
                m_storedIcons[sAbilityValue.m_nGroupId] = ssi;
            }
        }
        else
        {
            Debug.LogError("Attempted to remove buff icon that does not exist.");
        }
    }

    /// <summary>
    /// Toggles the level/class display. The first call only enables the animator and sets
    /// levelToClass to false without playing a clip, so the second call plays battle_flip_class_lvl
    /// and later calls alternate.
    /// </summary>
    public void FlipIcon()
    {
        // Using a flip method to flip between current icon, then return to level icon
        // Since animator is initialized on scene set, will cause a "pop" effect, need to hide first, then trigger flip
        if (this.animatorActive)
        {
            if (levelToClass == true)
            {
                this.m_levelClassAnimator.Play("battle_flip_lvl_class");
                levelToClass = false;
            }
            else
            {
                this.m_levelClassAnimator.Play("battle_flip_class_lvl");
                levelToClass = true;
            }
        }
        else
        {
            this.animatorActive = true;
            this.m_levelClassAnimator.enabled = true;
            levelToClass = false;
        }
    }

    /// <summary>
    /// Ignored while the battle holds input or mouse input is disabled; otherwise the bar's
    /// character is handled as a clicked character and the hit marker is shown.
    /// </summary>
    private void OnClickLevel()
    {
        if (Battle.BATTLE.InputControlTrigger) return;
        if (!Battle.BATTLE.IsEnableMouseInput()) return;

        Battle.BATTLE.OnClickCharacter(m_TargetChar.CastedTarget);
        Battle.BATTLE.GetBattleInput().ShowHitDetection();
    }

    /// <summary>
    /// Registers this bar in the shared dead list; calling it twice adds the bar twice.
    /// </summary>
    public void SetDead()
    {
        deadHPBars.Add(this);
    }

    /// <summary>
    /// Returns the first dead bar bound to SolID, or null if none is listed.
    /// </summary>
    public static Battle_HpDlg_UGUI GetReviveHPBar(long SolID)
    {
        foreach (Battle_HpDlg_UGUI hpBar in deadHPBars)
        {
            if (hpBar.SolID == SolID)
            {
                return hpBar;
            }
        }
        return null;
    }

    /// <summary>
    /// Removes one occurrence of the bar from the dead list.
    /// </summary>
    public static void RemoveReviveHPBar(Battle_HpDlg_UGUI hpBar)
    {
        deadHPBars.Remove(hpBar);
    }
}
