// Stand-in for the Android native plug-in's GPLogLevel: how much the analytics library logs.
public enum GPLogLevel
{
    ERROR,
    WARNING,
}
