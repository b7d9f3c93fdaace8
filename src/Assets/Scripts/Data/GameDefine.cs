// 게임 상수
public static class GameDefine
{
	/// <summary>
	/// The market scheme opens the Play Store app on Android, while the https address below names
	/// the same package id for a browser.
	/// </summary>
	public const string GOOGLE_PLAY_MARKET_URL = "market://details?id=com.example.bounceballking1";
	public const string GOOGLE_PLAY_HTTP_URL = "https://play.example.com/store/apps/details?id=com.example.bounceballking1";
	public const string FACEBOOK_URL = "https://facebook.example.com/bounceballking";
	public const string YOUTUBE_URL = "https://youtube.example.com/bounceballking";
	public const string HELP_KO_URL = "https://help.example.com/bounceballking/ko";
	public const string HELP_GLOBAL_URL = "https://help.example.com/bounceballking/en";

	// 세이브 포인트에서 이어하기 코인
	public const long GAME_SAVE_PLAY_COST = 100;
	public const int STAGE_MAX_START_COUNT = 3;

	// 스테이지 목록 한 페이지: 한 줄에 ROWS 개, COLS 줄
	public const int STAGE_LIST_ROWS = 5;
	public const int STAGE_LIST_COLS = 3;

	// 페이지 폭 790 안에 5 x 140 + 4 x 20 = 780
	public const int STAGE_ITEM_WIDTH = 140;
	public const int STAGE_ITEM_HEIGHT = 140;
	public const int STAGE_ITEM_GAP = 20;
	/// <summary>
	/// ROWS is the number of items across a row, so the width uses the gap ROWS - 1 times; raising
	/// ROWS to 6 would give 6 x 140 + 5 x 20 = 940, wider than the page.
	/// </summary>
	public const int STAGE_GROUP_WIDTH = STAGE_ITEM_WIDTH * STAGE_LIST_ROWS + STAGE_ITEM_GAP * (STAGE_LIST_ROWS - 1);
	/// <summary>
	/// 3 x 140 + 2 x 20 = 460.
	/// </summary>
	public const int STAGE_GROUP_HEIGHT = STAGE_ITEM_HEIGHT * STAGE_LIST_COLS + STAGE_ITEM_GAP * (STAGE_LIST_COLS - 1);
}

// 상점 상품
public static class SHOP_PRODUCT
{
	/// <summary>
	/// The gold arrays in this class run in parallel, six entries each, so index i describes one
	/// pack everywhere; for example, index 2 is gold2 at $4.99 for 3000 coins.
	/// </summary>
	public static string[] PRODUCT_SKU_GOLD = new string[] {
		"com.example.bounceballking1.gold0",
		"com.example.bounceballking1.gold1",
		"com.example.bounceballking1.gold2",
		"com.example.bounceballking1.gold3",
		"com.example.bounceballking1.gold4",
		"com.example.bounceballking1.gold5"
	};

	// 스토어에서 받은 가격 (RootData.setProductCurrency)
	public static string[] PRODUCT_PRICE_GOLD = new string[6];

	// 스토어 가격이 없을 때 표시
	public static string[] PRODUCT_LOCAL_PRICE_GOLD = new string[] { "$0.99", "$1.99", "$4.99", "$9.99", "$19.99", "$49.99" };

	/// <summary>
	/// The coin amounts and their display texts are separate, so a change to one must be copied
	/// into the other by hand.
	/// </summary>
	public static int[] PRODUCT_AMOUNT_GOLD = new int[] { 500, 1100, 3000, 6500, 14000, 40000 };
	public static string[] PRODUCT_CONTENT_GOLD = new string[] { "500 coins", "1,100 coins", "3,000 coins", "6,500 coins", "14,000 coins", "40,000 coins" };

	// 아이템 (0: 블럭, 1: 방패) 구매 개수와 코인 가격
	public static int[] PRODUCT_AMOUNT_ITEM = new int[] { 3, 3 };
	public static int[] PRODUCT_PRICE_ITEM = new int[] { 300, 300 };
}

// 출석 보상
public static class ATTEND_DATA
{
	public const int ALL_DAY = 7;
	/// <summary>
	/// There are seven entries, one for each of the ALL_DAY days, and together they pay 320 coins.
	/// </summary>
	public static int[] ATTEND_REWARD = new int[] { 10, 20, 30, 40, 50, 70, 100 };
}

// 광고 단위 id
public static class ADMOB
{
	public const string ANDROID_BANNER = "ca-app-pub-0000000000000000/1000000001";
	public const string ANDROID_MIDDLE = "ca-app-pub-0000000000000000/1000000002";
	public const string ANDROID_FRONT = "ca-app-pub-0000000000000000/1000000003";
}
