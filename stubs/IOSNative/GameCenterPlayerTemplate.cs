// Stand-in for the iOS native plug-in's Game Center player: the signed-in player's alias.
public class GameCenterPlayerTemplate
{
    public string alias;
}
