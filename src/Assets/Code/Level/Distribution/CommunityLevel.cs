using System.Collections;

/// <summary>
/// A level that a player shared with the community, as the game's server lists it.
/// </summary>
public class CommunityLevel
{
    public class CommunityLevelData
    {
        public int m_Id;
        public string m_Name;
        public string m_Creator;
        public string m_Theme;
        public int m_Flags;
        public int m_Price;
        public float m_Rating;
        public float m_Difficulty;
        public int m_TotalDownloads;
        public string m_MapDataUrl;
        public string m_MapImageUrl;

        /// <summary>Reads a level from one entry of the server's level list.</summary>
        public CommunityLevelData(IDictionary data)
        {
            m_Id                = int.Parse(data["id"].ToString());
            m_Name              = data["name"].ToString();
            m_Creator           = data["creator"].ToString();
            m_Theme             = data["theme"].ToString();
            m_Flags             = int.Parse(data["flags"].ToString());
            m_Price             = int.Parse(data["price"].ToString());
            m_Rating            = float.Parse(data["rating"].ToString());
            m_Difficulty        = float.Parse(data["difficulty"].ToString());
            m_TotalDownloads    = int.Parse(data["downloads"].ToString());
            m_MapDataUrl        = data["map_url"].ToString();
            m_MapImageUrl       = data["image_url"].ToString();
        }
    }
}
