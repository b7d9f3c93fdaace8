// 크로스 광고 게임 한 개 (MeltatixData.SendMeltatixCross 가 채움)
public class CrossGameData
{
	public string mID;			// 마켓 앱 id
	public string mImgUrl;		// 이미지 url
	/// <summary>
	/// File name is the last path segment of mImgUrl; it is the key into the texture cache.
	/// </summary>
	public string mImgFile;		// 이미지 file 명 (캐시)
}
