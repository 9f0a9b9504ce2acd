// Stand-in for the iOS native plug-in's ISN_Result: the base of the results that events carry.
public class ISN_Result
{
    public bool IsSucceeded;
}
