using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ANMiniJSON;

/// <summary>
/// Talks to the game's server about community levels: uploads them, lists them, downloads and reports them.
/// </summary>
public class LevelDispatcher : MonoBehaviour
{
    public enum SortingCategory
    {
        id,
        name,
        avg_rating,
        avg_difficulty,
    }

    public delegate void UploadLevelFinished(bool success, int createdLevelId, string error);
    public delegate void LevelListReceived(bool success, List<CommunityLevel.CommunityLevelData> levels, int totalNumLevels);
    // levelData: null when the download failed
    public delegate void LevelDownloaded(byte[] levelData);

    private const string ServerUrl = "http://203.0.113.10";
    private const string UploadLevelPhp = "UploadLevel.php";
    private const string GetLevelListPhp = "GetLevelList.php";
    private const string DownloadLevelPhp = "DownloadLevel.php";
    private const string ReportLevelPhp = "ReportLevel.php";

    private string GetUrl(string php)
    {
        return String.Format("{0}/{1}", ServerUrl, php);
    }

    //--------
    // Upload
    //--------
    public void UploadLevel(UploadLevelFinished cb, string levelName, string themeName, string creator, string platform,
                            int levelId, int featureFlags, byte[] mapData, Texture2D screenshot, bool showCreator)
    {
        StartCoroutine(UploadLevelCoroutine(cb, levelName, themeName, creator, platform, levelId, featureFlags, mapData, screenshot, showCreator));
    }

    private IEnumerator UploadLevelCoroutine(UploadLevelFinished cb, string levelName, string themeName, string creator, string platform,
                                             int levelId, int featureFlags, byte[] mapData, Texture2D screenshot, bool showCreator)
    {
        WWWForm form = new WWWForm();
        form.AddField("name", levelName);
        form.AddField("theme", themeName);
        form.AddField("creator", creator);
        form.AddField("platform", platform);
        form.AddField("show_creator", showCreator ? 1 : 0);
        form.AddField("level_id", levelId);
        form.AddField("flags", featureFlags);
        form.AddBinaryData("map_data", mapData, "level.bytes", "application/octet-stream");

        if (screenshot != null)
        {
            form.AddBinaryData("map_image", screenshot.EncodeToPNG(), "level.png", "image/png");
        }

        WWW www = new WWW(GetUrl(UploadLevelPhp), form);
        yield return www;

        Debug.Log(www.text);

        bool success = false;
        int createdLevelId = -1;
        string error = string.IsNullOrEmpty(www.error) ? string.Empty : www.error;

        IDictionary results = string.IsNullOrEmpty(www.text) ? null : (IDictionary)Json.Deserialize(www.text);
        if (results != null)
        {
            success = (bool)results["success"];
            createdLevelId = int.Parse(results["id"].ToString());
            error = results["error"].ToString();
        }

        if (cb != null)
        {
            cb(success, createdLevelId, error);
        }
        www.Dispose();
    }

    //---------
    // Listing
    //---------
    public void RequestLevelList(int page, int numLevelsPerPage, SortingCategory sortingCategory, bool ascending, string nameFilter,
                                 bool ownedOnly, List<int> ownedLevelIds, LevelListReceived cb)
    {
        StartCoroutine(RequestLevelListCoroutine(page, numLevelsPerPage, sortingCategory, ascending, nameFilter, ownedOnly, ownedLevelIds, cb));
    }

    private IEnumerator RequestLevelListCoroutine(int page, int numLevelsPerPage, SortingCategory sortingCategory, bool ascending, string nameFilter,
                                                  bool ownedOnly, List<int> ownedLevelIds, LevelListReceived cb)
    {
        string ownedIds = string.Empty;
        for (int i = 0; i < ownedLevelIds.Count; i++)
        {
            ownedIds += (i > 0 ? "," : string.Empty) + ownedLevelIds[i];
        }

        WWWForm form = new WWWForm();
        form.AddField("page", page);
        form.AddField("count", numLevelsPerPage);
        form.AddField("sort", sortingCategory.ToString());
        form.AddField("order", ascending ? "asc" : "desc");
        form.AddField("name", nameFilter);
        form.AddField("owned", ownedOnly ? 1 : 0);
        form.AddField("owned_ids", ownedIds);

        WWW www = new WWW(GetUrl(GetLevelListPhp), form);
        yield return www;

        bool success = false;
        int totalNumLevels = 0;
        List<CommunityLevel.CommunityLevelData> levels = new List<CommunityLevel.CommunityLevelData>();

        IDictionary results = string.IsNullOrEmpty(www.text) ? null : (IDictionary)Json.Deserialize(www.text);
        if (results != null)
        {
            success = (bool)results["success"];
            totalNumLevels = int.Parse(results["total"].ToString());

            IList levelList = (IList)results["levels"];
            for (int i = 0; i < levelList.Count; i++)
            {
                levels.Add(new CommunityLevel.CommunityLevelData((IDictionary)levelList[i]));
            }
        }

        if (cb != null)
        {
            cb(success, levels, totalNumLevels);
        }
        www.Dispose();
    }

    //----------
    // Download
    //----------
    public void DownloadLevel(int levelId, LevelDownloaded cb)
    {
        StartCoroutine(DownloadLevelCoroutine(levelId, cb));
    }

    private IEnumerator DownloadLevelCoroutine(int levelId, LevelDownloaded cb)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", levelId);

        WWW www = new WWW(GetUrl(DownloadLevelPhp), form);
        yield return www;

        if (cb != null)
        {
            cb(string.IsNullOrEmpty(www.error) ? www.bytes : null);
        }
        www.Dispose();
    }

    //--------
    // Report
    //--------
    public void ReportLevel(int levelId, string reason)
    {
        StartCoroutine(ReportLevelCoroutine(levelId, reason));
    }

    private IEnumerator ReportLevelCoroutine(int levelId, string reason)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", levelId);
        form.AddField("reason", reason);

        WWW www = new WWW(GetUrl(ReportLevelPhp), form);
        yield return www;
        www.Dispose();
    }
}
