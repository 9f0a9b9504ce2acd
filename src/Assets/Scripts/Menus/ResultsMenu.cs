/*
 * Builds the end-of-level results screen: callers add score rows, the crystal total and the star
 * count, and the buttons leave the level through an optional interstitial ad. Each score row is
 * cloned from a template into a grid. Main menu and next level both call ShowAd with a
 * continuation that runs once the ad finishes, or at once when no ad is shown.
 */
using UnityEngine;
using System.Collections;

public class ResultsMenu : AceMenu {
	/// <summary>
	/// The order of these members is the index into m_Buttons used by the properties below, so it
	/// must match the order of the buttons assigned to the menu.
	/// </summary>
	private enum Buttons                   
    {
        MainMenu,
        Next_Level,
        Restart,
        Submit_Video
                  
    }

    private enum Text
    {
        TotalCrystalsEarned
    }

    /// <summary>
    /// Stars are checked in order from the first; SetNumStarsEarned never unchecks any.
    /// </summary>
    public ToggleButton[] m_Stars;

    public ScoreStatsUI     m_ScoreTemplate;

    public UIGrid           m_Grid;

    public LevelCache       m_LevelCache;

    public AceVideoUtils    m_VideoUtils;

    AceMenuItemText TotalCrystalsEarnedText { get { return m_TextItems[(int)Text.TotalCrystalsEarned]; } }

    public MenuItemButton NextLevel { get { return m_Buttons[(int)Buttons.Next_Level]; } }

    MenuItemButton SubmitVideoButton { get { return m_Buttons[(int)Buttons.Submit_Video]; } }

    public float m_PortalRotationSpeed = 10.0f;

    public void AddScoreValue(string description, int val) {
        AddScoreInfo(description, val.ToString());
    }

    public void AddScoreModifier(string description, float modifier) {
        // The modifier is written with one decimal after an "x", e.g. 1.5 gives "x1.5" and 2 gives
        // "x2.0".
        AddScoreInfo(description, "x" + modifier.ToString("f1"));
    }

    public void SetTotalCrystals(int amount) {
        TotalCrystalsEarnedText.Text = amount.ToString();
    }

    public void SetNumStarsEarned(int num) {
        // Clamping to the array length means a num of 5 with three stars checks all three without
        // overrunning, while zero or a negative num checks none.
        int maxNum = Mathf.Min(num, m_Stars.Length);
        for (int i = 0; i < maxNum; i++) {
            m_Stars[i].IsChecked = true;
           
        }
    }

    public void HideStars(bool hide) {
        for (int i = 0; i < m_Stars.Length; i++) {
            m_Stars[i].Hide(hide);
        }
    }

    ScoreStatsUI AddScoreInfo(string description, string val) {
        // NGUITools.AddChild clones the template under the grid, and the clone is activated so it
        // shows even when the template object is kept inactive.
        ScoreStatsUI ui = NGUITools.AddChild(m_Grid.gameObject, m_ScoreTemplate.gameObject).GetComponent<ScoreStatsUI>();
        ui.gameObject.SetActive(true);
        ui.transform.parent = m_Grid.transform;

        ui.SetDescriptionText(description);
        ui.SetValueText(val);

        // Flags the grid to lay out its children again so the new row takes its place after the
        // existing ones.
        m_Grid.repositionNow = true;

        return ui;
    }

    public void DisplayResults(int successIconsToShow, int score) {
    }

    IEnumerator RotateSprite(float fRotationSpeed, UIImageButton button) {
        while (true) {
            yield return new WaitForEndOfFrame();
            button.transform.Rotate(0, 0, fRotationSpeed * Time.deltaTime);
        }
    }

    public override void Hide() {
        base.Hide();
    }

    protected override void MainMenuPressed() {
        // The main menu is reached only from the ad callback, and the ad result itself is ignored.
        ShowAd(OnReturnToMainMenu);
    }

    void OnReturnToMainMenu(AceAdNetwork.AdResult adResult) {
        Hide();
        base.MainMenuPressed();
    }

    void ReplayLevelPressed() {
        Hide();
        Utils.ReLoadLevel();
    }

    void NextLevelPressed() {
        ShowAd(OnNextLevelPressed);
    }

    void OnNextLevelPressed(AceAdNetwork.AdResult adResult) {
        PersistentData data = PersistentData.Get();
        // The next level is the current id plus one; if the cache has no level for that id, no new
        // level is set and the reload goes ahead anyway.
        int levelToLoad = data.CurrentLevelId + 1;
        TextAsset level = m_LevelCache.GetLevel(levelToLoad);
        if (level != null) {
            data.SetLevelToLoad(level, levelToLoad);
        }
        Hide();
        Utils.ReLoadLevel();
    }

    void SubmitVideoPressed() {
        m_VideoUtils.SubmitVideo();
    }

    void ShowResults()
    {
        DisplayResults(3, 10000);
    }

    /// <summary>
    /// Play-test sessions and scenes without a Unity Ads component skip the ad and call the
    /// continuation directly with Failed, so callers go on the same way in every case.
    /// </summary>
    void ShowAd(AceAdNetwork.OnFinishedAd onFinishedAd) {
        if (!PersistentData.Get().IsPlayTest) {
            AceAdNetwork_UnityAds adNetwork = FindObjectOfType<AceAdNetwork_UnityAds>();
            if (adNetwork != null) {
                adNetwork.ShowIntersitial(onFinishedAd);
                return;
            }
        }
        onFinishedAd(AceAdNetwork.AdResult.Failed);
    }
}
