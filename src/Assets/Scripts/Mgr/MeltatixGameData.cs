using SimpleJSON;

// more games 목록의 게임 한 개 (morelist.json 의 PACKAGE 항목)
public class MeltatixGameData
{
	public string mAosPackage;	// 안드로이드 패키지 명
	public string mIosID;		// iOS 앱 id
	public string mImgUrl;		// 아이콘 이미지 url
	public string mImgFile;		// 아이콘 이미지 file 명 (캐시)
	public bool hasApp;			// 설치 여부

	public void setJsonData(JSONNode data)
	{
		mAosPackage = (string)data["aos_package"];
		mIosID = (string)data["ios_id"];
		mImgUrl = (string)data["img_url"] + ".png";
		// For example img_url "…/games/abc" gives the file name "abc.png", which is the cache key.
		mImgFile = mImgUrl.Substring(mImgUrl.LastIndexOf('/') + 1);
	}
}
