/*
 * Supplies fixed English display text as constants, plus two string arrays for gameplay tips and
 * success ratings. Unlike keyed text, these strings are shown exactly as written.
 */
using UnityEngine;

public static class Translation {
	public const string WAVE = "Wave";
	public const string PUSH_TO_START = "Push to Start";
	/// <summary>
	/// The constant names keep the build, money and food wording while the text says hatch and
	/// crystals, so search by the text to find these.
	/// </summary>
	public const string CANNOT_BUILD_THERE = "CANNOT HATCH THERE";
	public const string BUILD_ON_THE_MARKED_SPOT = "HATCH ON THE MARKED SPOT";
	public const string NOT_ENOUGH_MONEY = "NOT ENOUGH MONEY";
	public const string NOT_ENOUGH_FOOD = "NOT ENOUGH CRYSTALS";
	public const string LOADING = "Loading";
	public const string NEXT_WAVE_IN = "Next Wave in";
	public const string RESTART_LEVEL = "Restart Level?";
	public const string RETURN_TO_MAIN_MENU = "Return to Main Menu?";
	public const string PASSED_DEFENSES = "The Enemies Have Passed Your Defenses!";
	public const string TRY_AGAIN = "Try Again?";
	public const string SUCCESS = "Success!";
	public const string GAMEOVER = "Game Over";
	public const string SCORE = "SCORE";
	
	//Tips
	public static string[] GameTips = {
			"Drag this egg icon onto the ground to hatch a dragon. Once hatched, press on it to upgrade or sell it.",
			"Use these buttons for game options, pausing, and fastforwarding.",
			"To display and use your special attacks, press this star button. Special attacks require food.",
			"Move around the world by sliding your finger across the screen. Pinch the screen to zoom."
		};
	/// <summary>
	/// There are three ratings at indexes 0 to 2, and any index outside that range throws.
	/// </summary>
	public static string[] SUCCESS_RESULTS = { "Good", "Great", "Perfect"};
}
