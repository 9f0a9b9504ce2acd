// Stand-in for the iOS native plug-in's AchievementTemplate: an achievement's id and its progress (percent).
public class AchievementTemplate
{
    public string id;
    public float progress;
}
