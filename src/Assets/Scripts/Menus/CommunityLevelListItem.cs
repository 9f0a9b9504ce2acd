using UnityEngine;

/// <summary>
/// One community level in the CommunityMenu's list; pressing it shows the level's details.
/// </summary>
public class CommunityLevelListItem : MonoBehaviour
{
    public CommunityMenu m_CommunityMenu;
    public UILabel m_NameLabel;
    public UILabel m_CreatorLabel;
    public UILabel m_DownloadsLabel;
    public UILabel m_PriceLabel;
    public ToggleButton[] m_RatingToggles;
    public ToggleButton[] m_DifficultyToggles;

    private CommunityLevel.CommunityLevelData m_LevelData;

    public void SetLevelData(CommunityLevel.CommunityLevelData levelData)
    {
        m_LevelData = levelData;

        m_NameLabel.text        = levelData.m_Name;
        m_CreatorLabel.text     = levelData.m_Creator;
        m_DownloadsLabel.text   = levelData.m_TotalDownloads.ToString();
        m_PriceLabel.text       = levelData.m_Price.ToString();

        SetToggles(m_RatingToggles, levelData.m_Rating);
        SetToggles(m_DifficultyToggles, levelData.m_Difficulty);
    }

    void SetToggles(ToggleButton[] toggles, float val)
    {
        int numChecked = Mathf.FloorToInt(val);

        for (int i = 0; i < toggles.Length; ++i)
        {
            toggles[i].IsChecked = i < numChecked;
        }
    }

    void OnClick()
    {
        m_CommunityMenu.ShowLevelDetails(m_LevelData);
    }
}
