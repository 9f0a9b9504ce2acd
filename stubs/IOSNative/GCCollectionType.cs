// Stand-in for the iOS native plug-in's GCCollectionType: whose scores a leaderboard lists.
public enum GCCollectionType
{
    GLOBAL,
}
