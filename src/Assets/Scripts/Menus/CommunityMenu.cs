/*
 * Shows a paged, sortable list of community levels: either every downloadable level or only those
 * whose ids are already downloaded. Each sort, page, search or tab action goes through
 * RequestLevels. That empties the grid, raises the loading blocker and asks m_LevelDispatcher for
 * one page. The ReceivedLevelList callback then lowers the blocker, relabels the page buttons and
 * adds one list item per level. The current page button, sort category, sort direction and page
 * offset persist between calls, so later requests reuse the last sort. Start needs m_Pages filled,
 * because CurrentPage reads the page index of a page button.
 */
using System.Collections.Generic;
using UnityEngine;

public class CommunityMenu : AceMenu
{
    private enum Tabs
    {
        Downloadable,
        Owned    
    }

    /// <summary>
    /// Page size sent with each request. It also decides which page buttons still cover levels:
    /// page p is enabled when p * 5 is less than the total.
    /// </summary>
    private const int NumLevelsPerPage = 5;

    private enum Buttons
    {
        Page_Left,
        Page_Right
    }

    private enum Text
    {
        Loading
    }

    public LevelDispatcher m_LevelDispatcher = null;
    public LevelDownloader m_LevelDownloader = null;
    public UIDraggablePanel m_LevelListPanel = null;
    public UIGrid m_Grid = null;
    public CommunityLevelListItem m_LevelListItem = null;
    public LevelDetailsMenu m_LevelDetails = null;
    public PageButtonUI[] m_Pages = null;
    public AceInputBox m_LevelNameFilter = null;
    public Collider m_MenuBlocker = null;

    /// <summary>
    /// These accessors index the base menu's arrays by enum value, so the enum order must match the
    /// order of the items in m_Buttons and m_TextItems.
    /// </summary>
    MenuItemButton PageLeft { get { return m_Buttons[(int)Buttons.Page_Left]; } }
    MenuItemButton PageRight { get { return m_Buttons[(int)Buttons.Page_Right]; } }
        
    AceMenuItemText LoadingText        { get { return m_TextItems[(int)Text.Loading]; } }
    
    private PageButtonUI m_CurrentPage = null;
    private bool m_AscOrder = false;
    /// <summary>
    /// Which block of page buttons is shown. With N buttons, offset k labels them k*N up to
    /// k*N+N-1.
    /// </summary>
    private int m_StartingPageOffset = 0;    
    /// <summary>
    /// Starts at 1 and is replaced by each reply's total. Page shifts reuse it to recompute the
    /// buttons without asking for a new count.
    /// </summary>
    private int m_TotalNumLevels = 1;
    private string m_LastNameFilter = string.Empty;
    private Tabs m_CurrentTab = Tabs.Downloadable;
    private LevelDispatcher.SortingCategory m_LastSortingCat;
    private int CurrentPage { get { return m_CurrentPage.m_PageIndex; } }
    /// <summary>
    /// Ids of downloaded levels, sent with every request. RequestLevels skips the request when the
    /// Owned tab is active and this list is empty.
    /// </summary>
    private List<int> m_OwnedLevelList = new List<int>();
	
    //---------------------------
    // Initialization & Updating
    //---------------------------
    private void Start()
    {        
		UpdateOwnedLevelList();
        // The first page button starts as the selected one, and CurrentPage reads its index for
        // the first request.
        m_CurrentPage = m_Pages[0];        
        // The first block sits at offset 0, so there is no earlier block to move to.
        PageLeft.Hide(true);
        // Set to true because FilterByID flips it first, so the opening request sorts by id with
        // m_AscOrder false.
        m_AscOrder = true;
        FilterByID();
    }

    //------------
    // Public API
    //------------
    public void UpdateOwnedLevelList()
    {
        // Builds a fresh list from the ids, so ids downloaded later aren't seen until this is
        // called again.
        m_OwnedLevelList = new List<int>(m_LevelDownloader.GetDownloadedLevelIds());
    }

	public void AddCommunityLevel(CommunityLevel.CommunityLevelData levelData)
    {        
        // Clones the template item as a child of the grid and activates the clone. It then lays
        // out the grid again and resets the panel's scroll position.
        CommunityLevelListItem item = NGUITools.AddChild(m_Grid.gameObject, m_LevelListItem.gameObject).GetComponent<CommunityLevelListItem>();
        item.gameObject.SetActive(true);        
        item.SetLevelData(levelData);
        
        m_Grid.repositionNow = true;
        m_Grid.Reposition();
        m_LevelListPanel.ResetPosition();
    }

    //-------------------------
    // Level Filtering & Panel
    //-------------------------
    public void FilterByName()
    {
        // Every sort button flips the direction before requesting. Pressing the same one twice
        // toggles the order, and switching category flips it too instead of resetting it.
        m_AscOrder = !m_AscOrder;
		m_LastSortingCat = LevelDispatcher.SortingCategory.name;
        RequestLevels(CurrentPage, LevelDispatcher.SortingCategory.name);        
    }

    public void FilterByRating()
    {        
        m_AscOrder = !m_AscOrder;
		m_LastSortingCat = LevelDispatcher.SortingCategory.avg_rating;
        RequestLevels(CurrentPage, LevelDispatcher.SortingCategory.avg_rating);
    }

    public void FilterByDifficulty()
    {        
        m_AscOrder = !m_AscOrder;
		m_LastSortingCat = LevelDispatcher.SortingCategory.avg_difficulty;
        RequestLevels(CurrentPage, LevelDispatcher.SortingCategory.avg_difficulty);
    }

    public void FilterByID()
    {
        m_AscOrder = !m_AscOrder;
		m_LastSortingCat = LevelDispatcher.SortingCategory.id;
        RequestLevels(CurrentPage, LevelDispatcher.SortingCategory.id);   
    }

    private void RequestLevels(int page, LevelDispatcher.SortingCategory sortingCategory)
    {
        ClearList(m_Grid);

		// With the Owned tab and no downloaded ids, nothing is requested: the list stays cleared,
		// the loading blocker stays off and the page buttons keep their last state.
		if (m_CurrentTab != Tabs.Owned || m_OwnedLevelList.Count > 0) {
			SetIsRunningQuery (true);
			
			// ReceivedLevelList is passed as the callback that receives this page's levels and the
			// total count.
			m_LevelDispatcher.RequestLevelList(
				page, NumLevelsPerPage, sortingCategory, m_AscOrder, m_LevelNameFilter.Text, m_CurrentTab == Tabs.Owned, m_OwnedLevelList, ReceivedLevelList);
		}
    }
    
    private void ClearList(UIGrid grid)
    {
        // Unity defers Destroy to the end of the frame, so childCount stays constant during the
        // loop and each child is visited.
        for (int i = 0; i < m_Grid.transform.childCount; i++)
        {
            Destroy(m_Grid.transform.GetChild(i).gameObject);
        }                
        
        grid.repositionNow = true;
        grid.Reposition();
        m_LevelListPanel.ResetPosition();
    }

    private void CalculatePageGUI(int totalNumLevels)
    {        
        // The left arrow is hidden while the first block is shown.
        PageLeft.Hide(m_StartingPageOffset == 0);
        
        for (int i = 0; i < m_Pages.Length; i++)
        {
            // Example with 3 buttons, offset 2 and 32 levels: the buttons get pages 6, 7 and 8.
            // Page 6 is enabled because 30 < 32, while pages 7 and 8 are not (35 and 40).
            m_Pages[i].SetPage(i + (m_Pages.Length * m_StartingPageOffset));
        
            bool pageEnabled = (m_Pages[i].m_PageIndex * NumLevelsPerPage) < totalNumLevels;
        
            m_Pages[i].SetEnabled(pageEnabled);
        
            // This is set on every iteration, so the last button decides: the right arrow shows
            // only if the block's last page still has levels.
            PageRight.Hide(!pageEnabled);
        }
    }
    
    private void ReceivedLevelList(bool success, List<CommunityLevel.CommunityLevelData> levels, int totalNumLevels)
    {
        // The blocker is lowered and the page buttons are recomputed even when the query fails.
        // Only adding rows depends on success.
        SetIsRunningQuery(false);

        m_TotalNumLevels = totalNumLevels;
        
        CalculatePageGUI(totalNumLevels);

        if (success) {
            for (int i = 0; i < levels.Count; i++) {
                AddCommunityLevel (levels [i]);
            }
        }
    }
    
    public void ShowLevelDetails(CommunityLevel.CommunityLevelData levelData)
    {
        m_LevelDetails.SetDetails(levelData);
    }

    private void SetIsRunningQuery(bool isRunning)
    {
        LoadingText.Hide(!isRunning);
        m_MenuBlocker.enabled = isRunning;    
    }    
    
    private void PageLeftPressed()
    {
        m_StartingPageOffset--;
        // Clamped so the offset never goes below zero.
        m_StartingPageOffset = Mathf.Max(m_StartingPageOffset, 0);        
        
        DoPageShift();
    }
    
    private void PageRightPressed()
    {
        // There is no upper bound here. CalculatePageGUI hides the right arrow once the block's
        // last page is past the total.
        m_StartingPageOffset++;
        
        DoPageShift();
    }

    private void DoPageShift()
    {
        // m_CurrentPage stays the same button object, whose index was just relabeled. The request
        // therefore goes to the page now shown on that button.
        CalculatePageGUI(m_TotalNumLevels);
        DoPageRequest(m_CurrentPage);
    }

    private void PageButtonPressed(GameObject pb)
    {
        PageButtonUI pageItem = pb.GetComponent<PageButtonUI>();
        
        // Pressing the already selected page button does nothing.
        if (pageItem != null && pageItem != m_CurrentPage)
        {
            DoPageRequest(pageItem);
        }
    }

    private void DoPageRequest(PageButtonUI page)
    {
        m_CurrentPage = page;
        
        RequestLevels(CurrentPage, m_LastSortingCat);
    }
    
    private void SearchButtonPressed()
    {
        // A search runs only when the filter text differs from the last searched text.
        if (m_LastNameFilter != m_LevelNameFilter.Text)
        {
            m_LastNameFilter = m_LevelNameFilter.Text;
            RequestLevels(CurrentPage, m_LastSortingCat);
        }   
    }
    
    private void ShowDownloadableLevels()
    {
        // Switching tabs keeps the current page and sort, then requests again at once.
        ChangedTab(Tabs.Downloadable);
        
        RequestLevels(CurrentPage, m_LastSortingCat);
    }
    
    private void ShowOwnedLevels()
    {
        ChangedTab(Tabs.Owned);
        
        RequestLevels(CurrentPage, m_LastSortingCat);           
    }
    
    private void ChangedTab(Tabs newTab)
    {
        m_CurrentTab = newTab;
    }   
}
