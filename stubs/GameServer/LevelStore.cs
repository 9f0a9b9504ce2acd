// Stands in for the game's server (203.0.113.10/.16): the data it holds. Community levels (map data and
// picture files, ratings, downloads, reports) and feedback, kept in a folder, with the answers computed from them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServerStandIn
{
    public class LevelRecord
    {
        public int Id;
        public string Name = string.Empty;
        public string Theme = string.Empty;
        public string Creator = string.Empty;
        public string Platform = string.Empty;
        public bool ShowCreator = true;
        public int Flags;
        public int Price;
        public string MapFile = string.Empty;
        public string ImageFile = string.Empty;
        public int Downloads;
        public int PaidDownloads;
        public List<int> Ratings = new List<int>();
        public List<int> Difficulties = new List<int>();
        public List<string> Reports = new List<string>();
        public DateTime Uploaded;

        public float AverageRating { get { return Average(Ratings); } }
        public float AverageDifficulty { get { return Average(Difficulties); } }

        private static float Average(List<int> values)
        {
            if (values.Count == 0)
            {
                return 0.0f;
            }
            float sum = 0.0f;
            for (int i = 0; i < values.Count; ++i)
            {
                sum += values[i];
            }
            return sum / values.Count;
        }
    }

    public class FeedbackRecord
    {
        public DateTime Time;
        public string Message = string.Empty;
    }

    public class CreatorStats
    {
        public int NumCreated;
        public int NumDownloads;
        public int AveragePrice;
        public float AverageRating;
        public float AverageDifficulty;
    }

    public class LevelStore
    {
        // what a level costs in crystals: a base price and more for each premium prop (feature flag) it uses
        public const int BasePrice = 200;
        public const int PricePerFeature = 100;
        // the creator's share of each download's price, in percent
        public const int CreatorSharePercent = 10;

        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        private readonly string m_Folder;
        private readonly List<LevelRecord> m_Levels;
        private readonly List<FeedbackRecord> m_Feedback;
        private readonly object m_Lock = new object();

        public LevelStore(string folder)
        {
            m_Folder = folder;
            Directory.CreateDirectory(MapFolder);
            Directory.CreateDirectory(ImageFolder);
            m_Levels = Load<List<LevelRecord>>("levels.json");
            m_Feedback = Load<List<FeedbackRecord>>("feedback.json");
        }

        public string MapFolder { get { return Path.Combine(m_Folder, "levels"); } }
        public string ImageFolder { get { return Path.Combine(m_Folder, "images"); } }

        private T Load<T>(string name) where T : new()
        {
            string path = Path.Combine(m_Folder, name);
            return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path), Options) : new T();
        }

        private void Save()
        {
            File.WriteAllText(Path.Combine(m_Folder, "levels.json"), JsonSerializer.Serialize(m_Levels, Options));
            File.WriteAllText(Path.Combine(m_Folder, "feedback.json"), JsonSerializer.Serialize(m_Feedback, Options));
        }

        private LevelRecord Find(int id)
        {
            for (int i = 0; i < m_Levels.Count; ++i)
            {
                if (m_Levels[i].Id == id)
                {
                    return m_Levels[i];
                }
            }
            return null;
        }

        public LevelRecord Get(int id)
        {
            lock (m_Lock) { return Find(id); }
        }

        /// <summary>Stores an uploaded level: a new one, or a new version of the creator's own level levelId.</summary>
        public LevelRecord Upload(int levelId, string name, string theme, string creator, string platform, bool showCreator,
                                  int flags, byte[] mapData, byte[] image)
        {
            lock (m_Lock)
            {
                LevelRecord level = Find(levelId);
                if (level == null || level.Creator != creator || level.Platform != platform)
                {
                    level = new LevelRecord();
                    level.Id = 1;
                    for (int i = 0; i < m_Levels.Count; ++i)
                    {
                        level.Id = Math.Max(level.Id, m_Levels[i].Id + 1);
                    }
                    m_Levels.Add(level);
                }
                else
                {
                    DeleteFile(MapFolder, level.MapFile);
                    DeleteFile(ImageFolder, level.ImageFile);
                }

                string guid = Guid.NewGuid().ToString("N");
                level.Name = name;
                level.Theme = theme;
                level.Creator = creator;
                level.Platform = platform;
                level.ShowCreator = showCreator;
                level.Flags = flags;
                level.Price = BasePrice + PricePerFeature * CountBits(flags);
                level.Uploaded = DateTime.UtcNow;
                level.MapFile = guid + ".bytes";
                File.WriteAllBytes(Path.Combine(MapFolder, level.MapFile), mapData);
                level.ImageFile = string.Empty;
                if (image != null && image.Length > 0)
                {
                    level.ImageFile = guid + ".png";
                    File.WriteAllBytes(Path.Combine(ImageFolder, level.ImageFile), image);
                }
                Save();
                return level;
            }
        }

        private static void DeleteFile(string folder, string name)
        {
            if (!string.IsNullOrEmpty(name) && File.Exists(Path.Combine(folder, name)))
            {
                File.Delete(Path.Combine(folder, name));
            }
        }

        private static int CountBits(int flags)
        {
            int count = 0;
            for (int i = 0; i < 32; ++i)
            {
                if ((flags & (1 << i)) != 0)
                {
                    ++count;
                }
            }
            return count;
        }

        /// <summary>One page of the levels that pass the filters, sorted by category; total is the number that pass.</summary>
        public List<LevelRecord> List(string category, bool ascending, int page, int count, string nameFilter,
                                      bool ownedOnly, List<int> ownedIds, out int total)
        {
            lock (m_Lock)
            {
                List<LevelRecord> levels = new List<LevelRecord>();
                for (int i = 0; i < m_Levels.Count; ++i)
                {
                    LevelRecord level = m_Levels[i];
                    if (ownedOnly && !ownedIds.Contains(level.Id))
                    {
                        continue;
                    }
                    if (!string.IsNullOrEmpty(nameFilter) && level.Name.IndexOf(nameFilter, StringComparison.OrdinalIgnoreCase) < 0)
                    {
                        continue;
                    }
                    levels.Add(level);
                }

                levels.Sort(delegate(LevelRecord a, LevelRecord b)
                {
                    int result;
                    switch (category)
                    {
                        case "name": result = string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase); break;
                        case "avg_rating": result = a.AverageRating.CompareTo(b.AverageRating); break;
                        case "avg_difficulty": result = a.AverageDifficulty.CompareTo(b.AverageDifficulty); break;
                        default: result = 0; break;
                    }
                    if (result == 0)
                    {
                        result = a.Id.CompareTo(b.Id);
                    }
                    return ascending ? result : -result;
                });

                total = levels.Count;
                int start = Math.Max(0, page) * count;
                List<LevelRecord> result = new List<LevelRecord>();
                for (int i = start; i < levels.Count && i < start + count; ++i)
                {
                    result.Add(levels[i]);
                }
                return result;
            }
        }

        /// <summary>Counts a download and hands back the level's map data (null if there is no such level).</summary>
        public byte[] Download(int id)
        {
            lock (m_Lock)
            {
                LevelRecord level = Find(id);
                if (level == null)
                {
                    return null;
                }
                level.Downloads++;
                Save();
                return File.ReadAllBytes(Path.Combine(MapFolder, level.MapFile));
            }
        }

        public LevelRecord Rate(int id, int rating, int difficulty)
        {
            lock (m_Lock)
            {
                LevelRecord level = Find(id);
                if (level != null)
                {
                    level.Ratings.Add(rating);
                    level.Difficulties.Add(difficulty);
                    Save();
                }
                return level;
            }
        }

        public bool Report(int id, string reason)
        {
            lock (m_Lock)
            {
                LevelRecord level = Find(id);
                if (level == null)
                {
                    return false;
                }
                level.Reports.Add(reason);
                Save();
                return true;
            }
        }

        public void AddFeedback(string message)
        {
            lock (m_Lock)
            {
                FeedbackRecord feedback = new FeedbackRecord();
                feedback.Time = DateTime.UtcNow;
                feedback.Message = message;
                m_Feedback.Add(feedback);
                Save();
            }
        }

        public int NumFeedback
        {
            get { lock (m_Lock) { return m_Feedback.Count; } }
        }

        public int NumLevels
        {
            get { lock (m_Lock) { return m_Levels.Count; } }
        }

        public int NumDownloads
        {
            get
            {
                lock (m_Lock)
                {
                    int downloads = 0;
                    for (int i = 0; i < m_Levels.Count; ++i)
                    {
                        downloads += m_Levels[i].Downloads;
                    }
                    return downloads;
                }
            }
        }

        /// <summary>The stats of a creator's levels (all platforms when platform is empty).</summary>
        public CreatorStats GetCreatorStats(string creator, string platform)
        {
            lock (m_Lock)
            {
                CreatorStats stats = new CreatorStats();
                int priceSum = 0;
                int numRated = 0;
                for (int i = 0; i < m_Levels.Count; ++i)
                {
                    LevelRecord level = m_Levels[i];
                    if (level.Creator != creator || (!string.IsNullOrEmpty(platform) && level.Platform != platform))
                    {
                        continue;
                    }
                    stats.NumCreated++;
                    stats.NumDownloads += level.Downloads;
                    priceSum += level.Price;
                    if (level.Ratings.Count > 0)
                    {
                        numRated++;
                        stats.AverageRating += level.AverageRating;
                        stats.AverageDifficulty += level.AverageDifficulty;
                    }
                }
                if (stats.NumCreated > 0)
                {
                    stats.AveragePrice = priceSum / stats.NumCreated;
                }
                if (numRated > 0)
                {
                    stats.AverageRating /= numRated;
                    stats.AverageDifficulty /= numRated;
                }
                return stats;
            }
        }

        /// <summary>Pays the creator's share for the downloads of their levels since the last payment.</summary>
        public int CollectCreatorPayment(string creator, out int numDownloads)
        {
            lock (m_Lock)
            {
                int payment = 0;
                numDownloads = 0;
                for (int i = 0; i < m_Levels.Count; ++i)
                {
                    LevelRecord level = m_Levels[i];
                    if (level.Creator != creator)
                    {
                        continue;
                    }
                    int newDownloads = level.Downloads - level.PaidDownloads;
                    numDownloads += newDownloads;
                    payment += newDownloads * level.Price * CreatorSharePercent / 100;
                    level.PaidDownloads = level.Downloads;
                }
                if (numDownloads > 0)
                {
                    Save();
                }
                return payment;
            }
        }
    }
}
