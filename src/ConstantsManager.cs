/// <summary>
/// ゲーム全体で使う定数.
/// </summary>
public static class ConstantsManager {

	/// <summary>走っている時にキャラの上に出るメッセージ(0～13から選ぶ).</summary>
	public static readonly string[] RUN_MESSAGE = {
		"Let's go!", "Jump!", "Yummy!", "Faster!", "Don't fall!", "Nice!", "Keep going!",
		"Watch out!", "So fun!", "Almost!", "Go go go!", "Hungry...", "Yay!", "Tap to jump!"
	};
	/// <summary>メッセージを出す間隔(秒).</summary>
	public const float RUN_MESSAGE_REPEAT_SHOW_TIME = 5.0f;

	/// <summary>ステージごとのクリア時の取得ポイント(最小、最大).</summary>
	public static readonly int[] CLEAR_STAGE_SCORE_MIN = {
		10, 12, 14, 16, 18, 20, 22, 24, 26, 28, 30, 32, 34, 36, 38,
		40, 42, 44, 46, 48, 50, 52, 54, 56, 58, 60, 62, 64, 66, 68
	};
	/// <summary>
	/// Paired with CLEAR_STAGE_SCORE_MIN by stage index, 30 entries each: the minimum rises by 2
	/// and the maximum by 3 per stage, e.g. index 0 gives 10 to 20 and index 29 gives 68 to 107.
	/// </summary>
	public static readonly int[] CLEAR_STAGE_SCORE_MAX = {
		20, 23, 26, 29, 32, 35, 38, 41, 44, 47, 50, 53, 56, 59, 62,
		65, 68, 71, 74, 77, 80, 83, 86, 89, 92, 95, 98, 101, 104, 107
	};
	/// <summary>ステージごとの失敗時の取得ポイント(最小、最大).</summary>
	public static readonly int[] FAILED_STAGE_SCORE_MIN = {
		1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8,
		8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 13, 14, 14, 15, 15
	};
	/// <summary>
	/// The failure minimum rises by 1 every two stages and the maximum by 1 each stage, e.g. index
	/// 0 gives 1 to 5 and index 29 gives 15 to 34.
	/// </summary>
	public static readonly int[] FAILED_STAGE_SCORE_MAX = {
		5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19,
		20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34
	};

	/// <summary>リワード動画の視聴回数の段階と、その段階で得られるポイント.</summary>
	public static readonly int[] REWARD_VIDEO_COUNT_JUDGE = { 3, 6, 9 };
	/// <summary>
	/// There is one more entry than in REWARD_VIDEO_COUNT_JUDGE, because RewardMovieCallBack uses
	/// the number of thresholds passed, 0 to 3, as the index here.
	/// </summary>
	public static readonly int[] REWARD_VIDEO_GET_POINT = { 10, 20, 30, 50 };

	/// <summary>キャラクターごとの購入に必要なポイント.</summary>
	public static readonly int[] CHARA_GET_NEED_SP = { 0, 100, 200, 300, 500, 800, 1200, 2000 };

	/// <summary>特別なお皿と手を持つキャラクターのID.</summary>
	public enum SPECIAL_SKILL_CHARA_ID {
		/// <summary>
		/// The explicit values tie these members to character ids 5 and 7 rather than to
		/// declaration order.
		/// </summary>
		RARE_CHARA_5 = 5,
		RARE_CHARA_7 = 7,
	}

	/// <summary>リワード動画を出した場所.</summary>
	public enum JUMP_GAME_SCENE_REWARD_ID {
		/// <summary>
		/// Values follow declaration order from 0, so HOME is the default value of a field of this
		/// type.
		/// </summary>
		HOME,
		RESULT_CLEAR,
		RESULT_CONTINUE,
		BUY,
	}

	/// <summary>ステージの選択状態(0:選べない、1:挑戦できる、2:クリア済み).</summary>
	public enum STAGE_SELECT_CAN_INDEX {
		/// <summary>
		/// FALSE and DEFAULT share 0, so they compare equal, and converting 0 to a name may give
		/// either one.
		/// </summary>
		FALSE = 0,
		DEFAULT = 0,
		PLAYABLE = 1,
		CLEARED_COMPLETE = 2,
	}

	/// <summary>ステージCSVの1行の並び(移動するお皿はこの後に移動量X、Y、時間、往復、触れたら動く).</summary>
	public enum PANEL_DATA_LOAD_INDEX {
		/// <summary>
		/// These give column positions in a comma-split CSV row: "0,0,1,0,0,1,40,0,1,1,0" has type
		/// 0 and prefab 1, position 0, 0, 1, then the five move values 40, 0, 1, 1, 0.
		/// </summary>
		LINE_ID,
		TYPE_ID,
		PREFAB_ID,
		POS_X,
		POS_Y,
		POS_Z,
	}

	/// <summary>ステージCSVのオブジェクトの種類.</summary>
	public enum CSV_OBJECT_TYPE {
		/// <summary>
		/// Values 0 to 3 are the TYPE_ID column; the Column builder in Views keeps one prefab list
		/// per type.
		/// </summary>
		DISH,
		ITEM,
		ENEMY,
		LABEL,
	}

	/// <summary>エンドレスモードのお皿の列(0は空き).</summary>
	public static readonly string[] CREATE_RANDOM_EARTH_OBJECT_DATA = {
		"",
		"0,0,0,0,0,1",
		"0,0,1,0,0,1,40,0,1,1,0",
		"0,0,0,0,0,1",
	};
	/// <summary>エンドレスモードのアイテム(高さはランダム).</summary>
	public static readonly string[] CREATE_ITEM_OBJECT_DATA = { "0,1,0,0,300,2" };
	/// <summary>エンドレスモードの敵.</summary>
	public static readonly string[] CREATE_ENEMY_OBJECT_DATA = { "0,2,0,0,75,2" };
	/// <summary>再開地点のラベル(行番号の後ろから).</summary>
	public static readonly string[] CREATE_LABEL_OBJECT_DATA = { ",3,0,0,150,2" };

	/// <summary>ツイートの文.</summary>
	public static readonly string[] TWEET_STAGE_CLEAR_MESSAGE = {
		"I cleared the stage! Can you jump this far?",
		"Stage clear! The dishes were delicious.",
		"Cleared it! Jump with me!",
	};
	public static readonly string[] TWEET_STAGE_FAILED_MESSAGE = {
		"I fell off the dishes... one more try!",
		"So close! This stage is hard.",
		"Failed again! Can you do better?",
	};
}
