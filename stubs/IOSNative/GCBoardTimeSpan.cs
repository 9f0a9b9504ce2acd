// Stand-in for the iOS native plug-in's GCBoardTimeSpan: the span of a leaderboard's scores.
public enum GCBoardTimeSpan
{
    ALL_TIME,
}
