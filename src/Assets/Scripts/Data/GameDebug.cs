// 디버그 / 기본 설정 값
public static class GameDebug
{
	public static bool SYSTEM_LOG = false;
	public static bool LOG = false;
	public static bool GOOGLE_LOG = false;
	public static bool BILLING_LOG = false;
	public static bool VELROVO_LOG = false;

	// 모든 스테이지 열기 (치트)
	public static bool CHEET_OPEN_STAGE = false;

	public const string VERSION = "1.0.0";

	// localization.txt 로 바뀔 수 있음
	public static string DEFAULT_LANGUAGE = "en";
	public static string DEFAULT_LOCALE = "US";
	public static string nickname = "Player";
}
