/// <summary>
/// Static achievement, leaderboard, dashboard and high-score calls; every method body is empty, so
/// each call returns at once with no effect.
/// </summary>
public class AceSocial
{
	public AceSocial()
	{
	}
	
	public static void UnlockAchievement(string achievement, float percent)
	{
	}

	public static void UnlockAchievement(string achievement)
	{
		
	}

	public static void LaunchAchievementDashboard()
	{
		
	}

	public static void LaunchLeaderboardDashboard()
	{
		
	}

	public static void LaunchDashboard()
	{
	}
	
	public static void SubmitHighScore(int score, string leaderboardId)
	{
	}
}
