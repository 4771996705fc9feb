/*
 * Shows the player's profile stats and a skill upgrade panel. OnWindowInit maps each active,
 * enabled slot to its skill type. Each show fills in the stats, starts a timer that refreshes play
 * time, sets every slot's grade, clears the selection and subscribes to picture changes. Selecting
 * a skill stores the next grade's upgrade info in selectedUpgradeInfo, which the upgrade click
 * later reads. The upgrade coroutine blocks clicks, plays the effect groups, applies and pays for
 * the upgrade, then reselects the skill to show the following grade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WindowUi_MyPlayerInfo : WindowUi
{
    public UILabel        userIdUi;
    public PlayerPictureUi playerPictureUi;
    public UILabel        totalScoreUi;
    public UILabel        totalTimePlayedUi;

    public UILabel        monsterKilledUi;
    public UILabel        playerKilledUi;
    public UILabel        puzzleMatchedUi;
    public UILabel        bestComboUi;

    public UILabel skillName;
    public UILabel skillDesc;
    public UILabel skillCurrentEffect;
    public UILabel skillNextEffect;
    public GameObject skillSelectionUi;
    public List<SkillSlotUi> skillSlotUis;
    public GameObject skillEffectContents;
    public string skillTitleOnStart;
    public string skillDescriptionOnStart;

    public PriceUi  skillPriceUi;
    public List<string> skillUpEffectGroupNames;
    /// <summary>
    /// Filled in Start from this object's EffectPlayer components, ordered by
    /// skillUpEffectGroupNames.
    /// </summary>
    private List<EffectPlayer> skillUpEffectAnims;

    public UIButton upgradeBtnUi;
    private UILabel upgradeBtnUiText;

    Dictionary<PlayerSkillUpgradeInfo.SkillType, SkillSlotUi> slotUis;
    SecondNotifier secondNotifier;

    PlayerSkillUpgradeInfo.UpgradeInfo selectedUpgradeInfo;

    /// <summary>
    /// Walks the group names in order and, for each, takes the matching components in component
    /// order. A name listed twice adds its effects twice.
    /// </summary>
    void Start()
    {
        if (skillUpEffectGroupNames != null)
        {
            skillUpEffectAnims = new List<EffectPlayer>();

            EffectPlayer[] skillUpEffects = this.gameObject.GetComponents<EffectPlayer>();
            foreach (string effectGroupName in skillUpEffectGroupNames)
            {
                foreach (EffectPlayer skillUpEffect in skillUpEffects)
                {
                    if (skillUpEffect.groupName == effectGroupName)
                    {
                        skillUpEffectAnims.Add(skillUpEffect);
                    }
                }
            }
        }
    }

    void SetPlayTime(int time)
    {
        // Zero or negative time shows "no played" instead of a zero duration.
        if (time <= 0)
        {
            totalTimePlayedUi.text = "no played";
            return;
        }

        TimeSpan span = TimeSpan.FromSeconds(time);
        // Seconds are dropped. For example, 90061 seconds is 1 day, 1 hour, 1 minute and 1 second,
        // and shows as "01d 01h 01m"; D2 is a minimum width, so 100 days or more prints three
        // digits.
        totalTimePlayedUi.text = String.Format("{0:D2}d {1:D2}h {2:D2}m", span.Days, span.Hours, span.Minutes);

    }

    /// <summary>
    /// Back to the prompt state: the texts come from string-table keys, the marker and effect panel
    /// are hidden, and with selectedUpgradeInfo null an upgrade click does nothing.
    /// </summary>
    void ResetSelection()
    {
        skillName.text = StringTable.Instance.Get(skillTitleOnStart);
        skillDesc.text = StringTable.Instance.Get(skillDescriptionOnStart);
        skillEffectContents.gameObject.SetActive(false);
        skillSelectionUi.gameObject.SetActive(false);

        SetEnableOfUpgradeButtonUi(false);

        selectedUpgradeInfo = null;
    }

    /// <summary>
    /// The argument layout depends on the skill type. Weaken passes the rate and the negated effect
    /// value, e.g. -20 becomes 20. Poison passes the rate and the effect value. Other skills pass
    /// only the effect value when the rate is 0, otherwise the rate and the damage base. The table
    /// format must expect the same arguments.
    /// </summary>
    private string GetSkillEffectText(string descFormat, PlayerSkillUpgradeInfo.UpgradeInfo upgradeInfo)
    {
        if (upgradeInfo.skillType == PlayerSkillUpgradeInfo.SkillType.Weaken)
        {
            return String.Format(StringTable.Instance.Get(descFormat),
                        upgradeInfo.skillInfo.skillRate, (upgradeInfo.skillInfo.skillEffectValue * -1));
        }
        else if (upgradeInfo.skillType == PlayerSkillUpgradeInfo.SkillType.Poison)
        {
            return String.Format(StringTable.Instance.Get(descFormat), 
                upgradeInfo.skillInfo.skillRate, upgradeInfo.skillInfo.skillEffectValue);
        }

        if (upgradeInfo.skillInfo.skillRate == 0)
        {
            return String.Format(StringTable.Instance.Get(descFormat),
                        upgradeInfo.skillInfo.skillEffectValue);
        }
        else
        {
            return String.Format(StringTable.Instance.Get(descFormat), 
                upgradeInfo.skillInfo.skillRate, upgradeInfo.skillInfo.skillDamageBase);
        }
    }

    /// <summary>
    /// Shows one grade's effect as the current effect. NoMoreUpgrade uses it to present the top
    /// grade.
    /// </summary>
    private void PrintCurrentSkillInfo(PlayerSkillUpgradeInfo.UpgradeInfo upgradeInfo)
    {
        string descTitle, descDescription, descFormat;
        PlayerSkillUpgradeInfo.GetDescription(upgradeInfo.skillType, out descTitle, out descDescription, out descFormat);

        skillName.text = StringTable.Instance.Get(descTitle);
        skillDesc.text = StringTable.Instance.Get(descDescription);

        if (upgradeInfo != null)
        {
            skillCurrentEffect.text = GetSkillEffectText(descFormat, upgradeInfo);
        }
        else
        {
            skillCurrentEffect.text = String.Empty;
        }

        skillCurrentEffect.gameObject.SetActive(true);
    }

    private void PrintFullSkillInfo(PlayerSkillUpgradeInfo.UpgradeInfo upgradeInfo)
    {
        string descTitle, descDescription, descFormat;
        PlayerSkillUpgradeInfo.GetDescription(upgradeInfo.skillType, out descTitle, out descDescription, out descFormat);

        skillEffectContents.gameObject.SetActive(true);
        skillName.text = StringTable.Instance.Get(descTitle);
        skillDesc.text = StringTable.Instance.Get(descDescription);

        // The current effect comes from the entry one grade below the offered one. When none
        // exists, e.g. the offer is grade 1 with no grade 0 entry, the current line is left empty.
        PlayerSkillUpgradeInfo.UpgradeInfo curUpgradeInfo = GameData.Instance.playerSkillUpgradeData.FindUpgradeInfo(
            upgradeInfo.skillType, upgradeInfo.skillInfo.grade - 1);

        if (curUpgradeInfo != null)
        {
            skillCurrentEffect.text = GetSkillEffectText(descFormat, curUpgradeInfo);
        }
        else
        {
            skillCurrentEffect.text = String.Empty;
        }
        skillCurrentEffect.gameObject.SetActive(true);

        skillNextEffect.gameObject.SetActive(true);
        skillNextEffect.text = GetSkillEffectText(descFormat, upgradeInfo);

        skillPriceUi.gameObject.SetActive(true);
        skillPriceUi.SetPrice(upgradeInfo.priceType, upgradeInfo.price);
    }

    /// <summary>
    /// Used when no next grade exists. It shows the highest grade's effect, hides the next effect
    /// and the price, and leaves the button disabled. "No Data" appears when the skill has no
    /// entries at all.
    /// </summary>
    private void NoMoreUpgrade(PlayerSkillUpgradeInfo.SkillType skillType)
    {
        PlayerSkillUpgradeInfo.UpgradeInfo upgradeInfo = GameData.Instance.playerSkillUpgradeData.FindMaxUpgradeInfo(skillType);
        if (upgradeInfo != null)
        {
            PrintCurrentSkillInfo(upgradeInfo);
        }
        else
        {
            skillName.text = "No Data";
            skillDesc.text = String.Empty;
            skillCurrentEffect.text = String.Empty;
        }
        skillNextEffect.gameObject.SetActive(false);
        skillPriceUi.gameObject.SetActive(false);

        skillEffectContents.gameObject.SetActive(true);

        SetEnableOfUpgradeButtonUi(false);
    }

    private void SelectSkill(PlayerSkillUpgradeInfo.SkillType skillType)
    {
        SkillSlotUi slotUi = FindSkillSlotUi(skillType);
        if (slotUi != null)
        {
            // The selection marker takes the slot's local position; it is skipped when the skill
            // has no registered slot.
            skillSelectionUi.transform.localPosition = slotUi.transform.localPosition;
            skillSelectionUi.gameObject.SetActive(true);
        }

        int curGrade = MyPlayerInfo.Instance.GetSKillUpgradeGrade(skillType);
        // Offers the grade after the owned one, e.g. owned grade 2 looks up grade 3; null means
        // the skill is maxed.
        selectedUpgradeInfo = GameData.Instance.playerSkillUpgradeData.FindUpgradeInfo(
            skillType, curGrade + 1);

        if (selectedUpgradeInfo == null)
        {
            NoMoreUpgrade(skillType);
            return;
        }

        PrintFullSkillInfo(selectedUpgradeInfo);
        SetEnableOfUpgradeButtonUi(CanUpgrade(selectedUpgradeInfo));
    }

    /// <summary>
    /// Gold-priced upgrades are blocked until clearedLevel + 1 reaches the tutorial level. With
    /// that level at 5, clearedLevel 3 gives 4 &lt; 5, so the upgrade is refused; clearedLevel 4
    /// gives 5, so it is allowed if affordable. Other price types only need the player to afford
    /// them.
    /// </summary>
    private bool CanUpgrade(PlayerSkillUpgradeInfo.UpgradeInfo upgradeInfo)
    {
        // 아!! 아이템 구매 튜토리얼 끝나기 전까진 코인으로 업그레이드 시킬 수 없음..
        if (MyPlayerInfo.Instance.clearedLevel + 1 < GameData.Instance.gameSetting.worldMap_ShowTutorialLevl)
        {
            if (upgradeInfo.priceType == ConstTable.PriceType.Gold)
            {
               return false;
            }
        }

        return MyPlayerInfo.Instance.CanPayThePrice(upgradeInfo.priceType, upgradeInfo.price);
    }

    /// <summary>
    /// Returns null for types that OnWindowInit skipped or that have no slot.
    /// </summary>
    private SkillSlotUi FindSkillSlotUi(PlayerSkillUpgradeInfo.SkillType skillType)
    {
        if (slotUis.ContainsKey(skillType) == false)
        {
            return null;
        }

        return slotUis[skillType];
    }

    private void SetEnableOfUpgradeButtonUi(bool enable)
    {
        upgradeBtnUi.isEnabled = enable;
        // A disabled button's label is dimmed to half alpha.
        upgradeBtnUiText.alpha = (enable == true) ? 1.0f : 0.5f;
    }

    private void UpgradeSelectedSkill()
    {
        if (selectedUpgradeInfo == null)
        {
            return;
        }

        // Affordability is checked again here because coins may have changed since the skill was
        // selected.
        if (CanUpgrade(selectedUpgradeInfo) == false)
        {
            return;
        }

        StartCoroutine(StartUpgradeSelectedSkill());
    }

    IEnumerator StartUpgradeSelectedSkill()
    {
        // Clicks stay blocked until the whole sequence finishes, so no second upgrade can start
        // mid-animation.
        ClickBlocker.Instance.SetActive(true);

        if (upgradeBtnUi.isEnabled)
        {
            SetEnableOfUpgradeButtonUi(false);
        }
        
        SkillSlotUi slotUi = FindSkillSlotUi(selectedUpgradeInfo.skillType);
        if (slotUi != null)
        {
            for (int effectIdx = 0; effectIdx < skillUpEffectAnims.Count; ++effectIdx)
            {
                // The slot's new grade appears when the second effect starts, so the first effect
                // plays over the old grade.
                if (effectIdx == 1)
                {
                    slotUi.SetGrade(selectedUpgradeInfo.skillInfo.grade);
                }

                EffectPlayer effect = skillUpEffectAnims[effectIdx];
                effect.Play(slotUi.transform);

                // Each effect finishes before the next one begins.
                while (effect.isPlaying)
                {
                    yield return null;
                }
            }

        }

        // Upgrade and payment happen after the animations, and also run when there is no slot to
        // animate.
        MyPlayerInfo.Instance.UpgradeSkill(selectedUpgradeInfo.skillType);
        MyPlayerInfo.Instance.PayThePrice(selectedUpgradeInfo.priceType, selectedUpgradeInfo.price);

        // Reselecting refreshes the panel and button state for the following grade.
        SelectSkill(selectedUpgradeInfo.skillType);

        ClickBlocker.Instance.SetActive(false);
    }

    void OnMyPictureChanged(Texture picture)
    {
        playerPictureUi.SetUserPicture(picture);
    }

    protected override void OnWindowInit()
    {
        // Inactive or disabled slots are left out; a duplicate skill type logs a warning and the
        // first slot is kept.
        slotUis = new Dictionary<PlayerSkillUpgradeInfo.SkillType,SkillSlotUi>();
        foreach (SkillSlotUi slotItem in skillSlotUis)
        {
            if (slotItem.gameObject.activeSelf == false ||
                slotItem.enableSlot == false)
            {
                continue;
            }

            const string ALREADY_EXIST = "already exist skill type {0}";
            if (slotUis.ContainsKey(slotItem.skillType))
            {
                Debug.LogWarning(String.Format(ALREADY_EXIST, slotItem.skillType.ToString()));
                continue;
            }

            slotUis.Add(slotItem.skillType, slotItem);
        }

        UIEventListener evlistener = UIEventListener.Get(upgradeBtnUi.gameObject);
        // The upgrade handler is attached once, at init.
        evlistener.onClick += OnUpgradeClicked;
    }

    protected override void OnWindowPrevShow()
    {
        userIdUi.text = MyPlayerInfo.Instance.playerName;

        OnMyPictureChanged(MyPlayerInfo.Instance.picture);
        totalScoreUi.text = UtilFunctions.CommaNumber(MyPlayerInfo.Instance.gamePlayInfo.totalScore);
        
        monsterKilledUi.text = UtilFunctions.CommaNumber(MyPlayerInfo.Instance.gamePlayInfo.totalMonsterKilled);
        playerKilledUi.text = UtilFunctions.CommaNumber(MyPlayerInfo.Instance.gamePlayInfo.totalPlayerKilled);
        puzzleMatchedUi.text = UtilFunctions.CommaNumber(MyPlayerInfo.Instance.gamePlayInfo.totalPuzzleMatched);
        bestComboUi.text = UtilFunctions.CommaNumber(MyPlayerInfo.Instance.gamePlayInfo.bestCombo);

        // The notifier component is added only on the first show and reused afterwards; its
        // handler is subscribed once.
        if (secondNotifier == null)
        {
            secondNotifier = this.gameObject.AddComponent<SecondNotifier>();
            secondNotifier.onTimeNotify += OnTotalTimeRefresh;
        }

        // Starts the timer with a 20-second interval and refreshes immediately, so the label does
        // not wait for the first notification.
        secondNotifier.StartTimer(20.0f, true);
        OnTotalTimeRefresh(0.0f);

        foreach (SkillSlotUi slotUi in skillSlotUis)
        {
            // Grades are set for every listed slot, including ones left out of slotUis.
            slotUi.SetGrade(MyPlayerInfo.Instance.GetSKillUpgradeGrade(slotUi.skillType));
        }

        // Must run before ResetSelection, which dims this label.
        upgradeBtnUiText = upgradeBtnUi.GetComponentInChildren<UILabel>();

        ResetSelection();

        // Paired with the unsubscribe in OnWindowPrevHide, so a hidden window no longer receives
        // picture changes.
        MyPlayerInfo.Instance.onMyPictureChanged += OnMyPictureChanged;
    }

    protected override void OnWindowShow()
    {
    }

    protected override void OnWindowPrevHide()
    {
        MyPlayerInfo.Instance.onMyPictureChanged -= OnMyPictureChanged;
    }

    protected override void OnWindowHide()
    {
        // Stops the play-time refresh while hidden; the next show restarts it.
        if (secondNotifier != null)
        {
            secondNotifier.StopTimer();
        }
    }

    protected override void OnAlphaChanged(float alpha)
    {
    }

    private void OnTotalTimeRefresh(float seconds)
    {
        // Ignores the passed seconds and reads the player's total run time, floored to whole
        // seconds.
        SetPlayTime(Mathf.FloorToInt(MyPlayerInfo.Instance.totalRunTime));
    }

    private void OnSkillSelected(PlayerSkillUpgradeInfo.SkillType skillType)
    {
        SelectSkill(skillType);
    }

    private void OnUpgradeClicked(GameObject o)
    {
        UpgradeSelectedSkill();
    }
}
