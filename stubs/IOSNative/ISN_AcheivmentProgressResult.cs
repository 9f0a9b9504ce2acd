// Stand-in for the iOS native plug-in's ISN_AcheivmentProgressResult: the achievement whose progress was
// submitted, as Game Center now holds it.
public class ISN_AcheivmentProgressResult : ISN_Result
{
    public AchievementTemplate info;
}
