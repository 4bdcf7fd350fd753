/*
 * Gathers the game's tuning values in one static class: server address, booster strengths and
 * timings, round lengths, word display scaling, credit rewards, external links and UI speeds. Most
 * are compile-time constants, but a few are static fields and can be changed at run time.
 */
using UnityEngine;

public static class Constants
{
	public enum VersionType
	{
		FREE = 0,
		PAID = 1,
	}
	
    public const double DICTIONARY_VERSION = 1.0;
	
	/// <summary>
	/// Read at run time by Round.Start, which switches to the premium round length when this is
	/// PAID.
	/// </summary>
	public static VersionType VERSION_TYPE = VersionType.FREE;
	
	public static string DATABASE_URL
	{
		get
		{
			// Debug builds, editor runs included, use the test server; release builds use the
			// production host.
			if (Debug.isDebugBuild)
			{
				return "http://api.test.game-server.example/";	
			}
			
			return "https://ws.game-server.example/";
		}
	}
	
	public const int MAX_SLOTS_VISIBLE = 14;
	public const int MIN_SLOTS_VISIBLE = 14;
	public const int SPACE_BETWEEN_LOCKED_LETTERS = 2;
	
	public const int MAX_BOOSTERS = 3;
	
	public const int BOOSTER_EXTRATIME = 20;
	public const float BOOSTER_EXTRATIME_FLASH_START = 1.0f;
	public const float BOOSTER_EXTRATIME_FLASH_DELAY = 0.25f;
	public const float BOOSTER_EXTRATIME_FLASH_DURATION = 0.075f;
	
	public const int BOOSTER_KEYMULT = 2;
	public const float BOOSTER_KEYMULT_DELAY = 4.0f;
	public const float BOOSTER_KEYMULT_DURATION = 20.0f;
	public const float BOOSTER_KEYMULT_FEEDBACKDELAY = 15.0f;
	
	public const int BOOSTER_SLOTMULT = 3;
	public const float BOOSTER_SLOTMULT_DELAY = 10.0f;
	public const float BOOSTER_SLOTMULT_DURATION = 17.0f;
	public const float BOOSTER_SLOTMULT_FEEDBACKDELAY = 12.0f;
	
	public const float BOOSTER_DOUBLEWORD_MULT = 2f;
	public const float BOOSTER_DOUBLEWORD_START = 10.0f;
	public const float BOOSTER_DOUBLEWORD_DELAY = 23f;
	
	public const float BOOSTER_FREEWORDS_FIRSTDELAY = 5f;
	public const float BOOSTER_FREEWORDS_DELAY = 20.0f;
	public const float BOOSTER_FREEWORDS_MAX = 6f;
	public const float BOOSTER_FREEWORDS_LETTERDELAY = 0.3f;
	public const float BOOSTER_FREEWORDS_MINDELAY = 6f;
	
	public const float BOOSTER_FLASH_DURATION = 0.1f;
	public const float BOOSTER_FLASH_DELAY = 0.5f;
	
	/// <summary>
	/// Round lengths in seconds; Round uses ROUND_TIME by default and ROUND_TIME_PREMIUM in the
	/// paid version.
	/// </summary>
	public const int ROUND_TIME = 120;
	public const int ROUND_TIME_PREMIUM = 130;
	public const int TUTORIAL_ROUND_TIME = 90;
	
	public const float TIMER_FLASH_DURATION = 0.1f;
	public const float TIMER_FLASH_SLOW_START = 9.5f;
	public const float TIMER_FLASH_SLOW_DELAY = 1.0f;
	public const float TIMER_FLASH_FAST_START = 3.0f;
	public const float TIMER_FLASH_FAST_DELAY = 0.5f;
	
	public const int NUM_WORDS_VISIBLE = 3;
	public const float MIN_WORD_SCALE = 0.85f;
	public const float MAX_WORD_SCALE = 1.0f;
	/// <summary>
	/// Scale step between visible words: (1.0 - 0.85) / (3 - 1) = 0.075, giving scales of 0.85,
	/// 0.925 and 1.0.
	/// </summary>
	public const float WORD_SCALE_DIFF = (MAX_WORD_SCALE - MIN_WORD_SCALE) / (NUM_WORDS_VISIBLE - 1);
	
	public const float WORD_REPLAY_LINE_DELAY = 0.1f;
	public const float WORD_REPLAY_DURATION = 1f;
	public const float WORD_REPLAY_SCORE_STATIC = 1f;
	public const float WORD_REPLAY_VISIBLE_DURATION = 2f;
	public const float WORD_REPLAY_LETTER_SCALE = 0.7f;
	public const float WORD_REPLAY_LETTER_OFFSET = 70f;
	/// <summary>
	/// Static, unlike its neighbours, so the letter delay can be set at run time; it starts at
	/// zero.
	/// </summary>
	public static float WORD_REPLAY_LETTER_DELAY = 0f;
	
	public const int NUM_SAVED_COMBINATIONS = 3;
	public const int MINIMUM_WORDS_POSSIBLE = 100;
	
	public const float END_TURN_LINE_DELAY = 0.4f;
	public const float END_TURN_POINT_PITCH = 1.25f;
	public const float TIME_PER_WORD = 0.4f;
	public const float ENDTURN_PINGPONG_TIME = 1.5f;
	
	public const float SCORE_PER_SECOND_FACTOR = 15f;
	
	/// <summary>
	/// At 0.04 credits per point, a 500-point score earns 20 credits.
	/// </summary>
	public const float CREDITS_PER_SCORED_POINT = 0.04f;
	public const int CREDITS_PER_WIN = 5;
	public const int MAX_CREDITS_BONUS = 25;
	
	public const float SCORE_LERP_SPEED = 0.75f;
	public const float LINE_LERP_SPEED = 2.5f;
	public const float LOAD_TRANSITION_FADE_SPEED = 2f;
	public const float SWIPE_TRANSITION_LERP_SPEED = 4f;
	public const float TILE_LERP_SPEED = 15f;
	
	public const string FACEBOOK_IMG_URL = "https://graph.facebook.com/[UID]/picture/";
	public const string FACEBOOK_PAGE_URL = "fb://profile/000000000000000";
	public const string TWITTER_PAGE_URL = "http://twitter.com/ExampleWordGame";
	public const string FEEDBACK_URL = "https://docs.google.com/forms/d/FEEDBACK_FORM_ID/viewform";
	
	public const float REFRESH_TIME = 0f;
	public const float REFRESH_OFFSET = 100f;
	
	/// <summary>
	/// Evaluated once when the class initialises, so changing VERSION_TYPE afterwards leaves this
	/// bonus unchanged; the constants it reads are compile-time values, so their later position
	/// does not matter.
	/// </summary>
	public static int WELCOME_BONUS = (VERSION_TYPE == VersionType.PAID) ? PAID_WELCOME_BONUS : FREE_WELCOME_BONUS;
	public const string CREDITS_DISCOUNT = "+30%";
	public const int FREE_WELCOME_BONUS = 50;
	public const int PAID_WELCOME_BONUS = 50;
	public const int FACEBOOK_LOGIN_BONUS = 150;
	public const int EMAIL_LOGIN_BONUS = 50;
	
	/// <summary>
	/// Static flags, so validation can be switched off at run time.
	/// </summary>
	public static bool VALIDATE_EMAIL = true;
	public static bool VALIDATE_TWITTER = true;
	
	public const float DISTANCE_FROM_TILE_TO_DISCARD = 100f;
	public const float CLICKTIME_FOR_KEYBOARD_TILES = 0.4f;
	public const float PLAYERNAME_MAX_LENGTH = 250;
	/// <summary>
	/// 86,400 seconds, one day; the session limit below is 604,800 seconds, one week.
	/// </summary>
	public const int POKE_LIMIT_IN_SECONDS = 60 * 60 * 24;
	public const int SESSION_LIMIT_IN_SECONDS = 60 * 60 * 24 * 7;
	
	public const float LOAD_SESSIONS_MINIMUM_DURATION = 1.5f;
	public const float POPUP_MINIMUM_DURATION = 1.5f;
	
	public const int NUM_AUDIO_OBJECTS = 11;
	public const float FADE_TIME = 0.4f;
}
