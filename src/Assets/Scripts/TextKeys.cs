/// <summary>
/// Defines string constants grouped by use: wave labels, menu buttons and fields, purchase prompts,
/// error and success messages, level editor prompts, and theme, prop, score and tutorial names.
/// Nothing here runs; code refers to the constants so each string is written once. Almost every
/// value spells out its constant's name, and the prop entries are the exception. Changing a value
/// changes every comparison or lookup that uses it, while renaming a constant only changes the code
/// that refers to it.
/// </summary>
public class TextKeys {
	public const string Wave = "Wave";
	public const string Wave_Num = "Wave_Num";

	// Menu
	public const string Ok = "Ok";
	public const string Cancel = "Cancel";
	public const string Yes = "Yes";
	public const string No = "No";
	public const string Buy = "Buy";
	public const string Rate = "Rate";
	public const string Speed = "Speed";
	public const string Health = "Health";
	public const string Spawn = "Spawn";
	
	public const string Not_Now = "Not_Now";
	
	public const string Save = "Save";
	public const string Open = "Open";
	public const string Filename = "Filename";
	public const string Add= "Add";
	public const string Delete = "Delete";
	public const string Start_Location = "Start_Location";
	public const string Use = "Use";
	
	public const string Author = "Author";
	public const string Difficulty = "Difficulty";
	public const string Rating = "Rating";
	public const string Name = "Name";
	
	public const string All = "All";
	public const string View = "View";
	public const string Not_Rated = "Not_Rated";
	
	public const string Features = "Features";
	public const string Downloads = "Downloads";
	
	public const string Play = "Play";
	public const string Back = "Back";
	public const string Create = "Create";
	public const string Community = "Community";
	
	/// <summary>
	/// These are three separate confirmation keys, so a general purchase, a crystal purchase and a
	/// one-time purchase can each have their own text.
	/// </summary>
	public const string Purchase_Confirmation = "Purchase_Confirmation";
	public const string Purchase_Crystals_Confirmation = "Purchase_Crystals_Confirmation";
	public const string Purchase_Confirmation_OneTimePurchase = "Purchase_Confirmation_OneTimePurchase";
	
	/// <summary>
	/// Each error key's value matches its name character for character, including case and
	/// underscores.
	/// </summary>
	public const string Error_No_Enemies = "Error_No_Enemies";
	public const string Error_Empty_Wave = "Error_Empty_Wave";
	public const string Error_Stars = "Error_Stars";
	public const string Error_Portal = "Error_Portal";
	public const string Error_Path = "Error_Path";
	public const string Error_Plagerism = "Error_Plagerism";
	public const string Error_Theme_Locked = "Error_Theme_Locked";
	public const string Error_Perfection = "Error_Perfection";
	public const string Error_BadLanguage = "Error_BadLanguage";
	public const string Error_Connection = "Error_Connection";
	public const string Error_Timestamp = "Error_Timestamp";
	public const string Error_NoEnoughCrystals = "Error_NoEnoughCrystals";
	public const string Error_Loading = "Error_Loading";
	public const string Error_NotLoggedIn = "Error_NotLoggedIn";
	public const string Error_Download = "Error_Download";
	public const string Error_Level_Incomplete = "Error_Level_Incomplete";
	
	public const string Success_Level_Complete = "Success_Level_Complete";
	
	//Level Editor
	public const string Editor_NoGatePositions = "Editor_NoGatePositions";
	public const string Editor_NoPortalPositions = "Editor_NoPortalPositions";
	public const string Editor_SaveConfirmUntitled = "Editor_SaveConfirmUntitled";
	public const string Editor_SaveConfirmLevelName = "Editor_SaveConfirmLevelName";
	public const string Editor_SaveBeforePlaytest = "Editor_SaveBeforePlaytest";
	public const string Editor_PlaytestConfirm = "Editor_PlaytestConfirm";
	public const string Editor_ReturnMainMenuConfirm = "Editor_ReturnMainMenuConfirm";
	public const string Editor_RestartLevel = "Editor_RestartLevel";
	public const string Editor_SaveBeforeUpload = "Editor_SaveBeforeUpload";
	public const string Editor_ReadyToShareConfirm = "Editor_ReadyToShareConfirm";
	public const string Editor_NameYourLevel = "Editor_NameYourLevel";
	public const string Editor_UploadCongrats = "Editor_UploadCongrats";
	/// <summary>
	/// The Update variants give the upload and share messages a second key beside the plain one.
	/// </summary>
	public const string Editor_UploadCongratsUpdate = "Editor_UploadCongratsUpdate";
	public const string Editor_UploadError = "Editor_UploadError";
	public const string Editor_ShareOnFacebook = "Editor_ShareOnFacebook";
	public const string Editor_ShareOnFacebookUpdate = "Editor_ShareOnFacebookUpdate";
	public const string Editor_DeleteConfirmation = "Editor_DeleteConfirmation";
	public const string Editor_ReportLevel = "Editor_ReportLevel";
	
	
	public const string Purchase_Success = "Purchase_Success";
	
	public const string Theme_Highlands = "Theme_Highlands";
	public const string Theme_Snowlands = "Theme_Snowlands";
	public const string Theme_Desert = "Theme_Desert";
	
	/// <summary>
	/// Here the names differ from the values: the name uses lower-case words joined by underscores,
	/// while the value is Prop_ plus one PascalCase word, so searching for the value will not find
	/// the name.
	/// </summary>
	public const string Prop_sinking_spike = "Prop_SinkingSpike";
	public const string Prop_creep_crow = "Prop_CreepCrow";
	public const string Prop_rune_stone = "Prop_Runestone";
	
	public const string Score_Creeps = "Score_Creeps";
	public const string Score_Lives = "Score_Lives";
	public const string Score_Stars = "Score_Stars";
	public const string Score_Path = "Score_Path";
	public const string Score_Doubler = "Score_Doubler";
	
	public const string Score_BeamDragon = "Score_BeamDragon";
	public const string Score_GoldDragon = "Score_GoldDragon";
	public const string Score_FlamethrowerDragon = "Score_FlamethrowerDragon";
	public const string Score_Aura = "Score_Aura";
	
	/// <summary>
	/// These are strings, separate from the TutorialType enum in TutorialDisplayer, even though
	/// they share the Tutorial_Game_ prefix.
	/// </summary>
	public const string Tutorial_Game_Hatch = "Tutorial_Game_Hatch";
	public const string Tutorial_Game_SelectDragonType = "Tutorial_Game_SelectDragonType";
}
