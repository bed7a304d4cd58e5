/*Class holds keys for Player Prefs, so we know what is currently being used 
  and don't accidentially reuse it.*/

public class PlayerPrefsKeys {
    
	//Rate Me: 
    public const string REVIEW_APP_SAVE = "REVIEW";
    
	//Popup Ad
	public const string SHOW_ONCE_POPUPS_SAVE = "SHOW_ONCE";
    
	//Store and Wallet
    public const string STORE_AND_WALLET_SAVE = "STORE";
    public const string STORE_AND_WALLET_SAVE_CRC = "STORE_CRC";
    public const string WALLET_SAVE = "WALLETE";
    public const string WALLET_SAVE_CRC = "WALLET_CRC";
    
	//Acheivement System
	public const string ACHIEVEMENT_SAVE = "ACHIEVEMENT";
    public const string ACHIEVEMENT_SAVE_CRC = "ACHIEVEMENT_CRC";
    
	//Mini Goal System
    public const string MINI_GOAL_SAVE = "MINI_GOAL_SAVE";
    public const string MINI_GOAL_SAVE_CRC = "MINI_GOAL_SAVE_CRC";

    //Statistics
    public const string STATISTICS_SAVE = "STATISTICS";
    public const string STATISTICS_SAVE_CRC = "STATISTICS_CRC";

    //Scores
    public const string LEVEL_SCORES_SAVE = "LEVEL";
    public const string LEVEL_SCORES_SAVE_CRC = "LEVEL_CRC";

    //Unlocked
    public const string LEVEL_UNLOCKED_SAVE = "UNLOCKED";
    public const string LEVEL_UNLOCKED_SAVE_CRC = "UNLOCKED_CRC";
    
	//Legacy support (these keys are used for checking for old saved states
	//that we should replace)
    public const string LEVEL_SAVE_VERSION = "SAVE_VERSION";
    public const string LEGACY_FILES_DETECTED = "LEGACY";    
    public const string LEGACY_FILES_DETECTED_CRC = "LEGACY_CRC";
    
	//Android Keys
    public const string ANDROID_HALF_RES = "HALF_RES";
    public const string ANDROID_NATIVE_RES_WIDTH = "NATIVE_RES_WIDTH";
    public const string ANDROID_NATIVE_RES_HEIGHT = "NATIVE_RES_HEIGHT";
	public const string ANDROID_FRAME_RATE_PROMPTED = "FRAME_RATE_PROMPTED";
	
    //Misc Android Keys
    public const string CUSTOM_CURSOR = "CURSOR";
    public const string ANTI_ALIASING= "ANTI_ALIASING";
	
	//Audio keys
    public const string MUTE_MUSIC = "MuteMusic";
    public const string MUTE_ALL_SOUND = "MuteAllSound";
    public const string VOLUME = "Volume";
	public const string MUSIC_VOLUME = "MusicVolume";
	
	//Game Center Namespace
	public const string LAST_GAME_CENTER_PLAYER_IDENTIFIER = "loggedInPlayer";
}
