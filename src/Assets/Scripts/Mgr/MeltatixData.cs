/*
 * Fetches cross-promotion and more-games settings as JSON over HTTP and keeps the parsed values in
 * a persistent singleton. Every image those settings reference goes into a texture cache keyed by
 * file name. Each image is read from the local cache folder when the file is already there;
 * otherwise the LoadImage coroutine downloads it, stores the texture and writes it back to disk as
 * PNG. Callers start SendMeltatixCross or SendMeltatixMoreGames as coroutines on this component
 * and then poll CanShowCrossGame or CanShowMoreGames. Those checks report true only once every
 * needed file name has an entry in m_dicTextureCache.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using SimpleJSON;
using devpotLib;


public class MeltatixData : MonoBehaviour
{
    private static MeltatixData s_Instance = null;

    /// <summary>
    /// Returns the component already in the scene when one is found; otherwise it creates a new
    /// GameObject to hold it. A created object is not kept across scene loads until Initialize
    /// runs.
    /// </summary>
    public static MeltatixData instance {
        get {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(MeltatixData)) as MeltatixData;
            }

            if (s_Instance == null)
            {
                GameObject gameObject = new GameObject("MeltatixData");
                s_Instance = gameObject.AddComponent(typeof(MeltatixData)) as MeltatixData;
            }

            return s_Instance;
        }
    }

    // more game data info
    public int mRate = 0;
    public string mBgImgFile;            // more game bg image file
    public string mGotitImgFile;         // more game content bg image file
    public string mIconbackImgFile;      // more game item sub image file file
    public string mMoreImgFile;          // more button image file
    public string mStartImgFile;         // request star button image file
    public string mXImgFile;             // close button image file

    /// <summary>
    /// Filled from the pipe-separated DENY_APPID value; each successful more-games response appends
    /// to it, so entries accumulate across calls.
    /// </summary>
    public List<string> mlistDenyAppID = new List<string>();
    /// <summary>
    /// One entry per PACKAGE item, added before its image is ready; CanShowMoreGames needs a cached
    /// texture for each entry.
    /// </summary>
    public List<MeltatixGameData> mlistMoreGames = new List<MeltatixGameData>();
    /// <summary>
    /// Holds the single randomly chosen cross entry: its id, image url and the file name used as
    /// the cache key.
    /// </summary>
    public CrossGameData mCrossGame = new CrossGameData();

    // texture cache
    public Dictionary<string, Texture> m_dicTextureCache = new Dictionary<string, Texture>();


    /// <summary>
    /// DontDestroyOnLoad on a component keeps its whole GameObject across scene loads; call this
    /// once after first getting the instance.
    /// </summary>
    public void Initialize()
    {
        DontDestroyOnLoad(this);
    }

    // Use this for initialization
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// Posts a form, picks one random entry from notilist and makes sure its image ends up in the
    /// texture cache.
    /// </summary>
    public IEnumerator SendMeltatixCross()    // 교차 크로스 데이터 조회
    {
        WWWForm form = new WWWForm();
        form.AddField("os", "aos");
        form.AddField("id", "com.example.bounceballking1");
        // Reads the locale that MgrNative.SetLocale stores in UserData, so that call should come
        // first.
        form.AddField("country", UserData.instance.mLocale.ToLower());  // 소문자 
        form.AddField("screen", "row");   

        WWW www = new WWW("http://cross.example/ExtNotify/ExtNotify.aspx", form);

        if (GameDebug.VELROVO_LOG) Debug.Log("**** SendMeltatixCross: " + www.url);

        // Suspends the coroutine until the request finishes; everything below runs on a later
        // frame.
        yield return www;

        if (www.error != null) 
		{
            Debug.LogError(www.url + " - " + www.error);

        } else {

            if (GameDebug.VELROVO_LOG) Debug.Log("**** RECEIVE SendMeltatixCross: " + www.text);

            try
            {
                JSONNode response = JSONNode.Parse(www.text);
               
                if (response["notilist"] != null)
                {
                    int Count = response["notilist"].Count;

					// Random.Range with int arguments excludes the upper bound, so with 3 entries
					// the chosen index is 0, 1 or 2.
					Count = UnityEngine.Random.Range(0, Count);
				
					mCrossGame.mID = response["notilist"][Count]["id"];
                    mCrossGame.mImgUrl = response["notilist"][Count]["url"] + ".png";
					
					// Keeps only the text after the last slash: a url ending in /promo/abc becomes
					// abc.png; with no slash, LastIndexOf gives -1 and the whole string is kept.
					mCrossGame.mImgFile = mCrossGame.mImgUrl.Substring(mCrossGame.mImgUrl.LastIndexOf('/') + 1);     // 이미지 file 명
                  
					if (UtilCommon.hasCacheFile(mCrossGame.mImgFile))
                    {
						
						// The 0x0 size is only a starting point; LoadImage resizes the texture to
						// the decoded image. No mipmaps, linear colour space.
						Texture2D texture = new Texture2D(0, 0, TextureFormat.ARGB32, false, true);
						texture.LoadImage(File.ReadAllBytes( UtilCommon.GetCacheFilePath() + mCrossGame.mImgFile ));

						m_dicTextureCache[mCrossGame.mImgFile] = texture;

					}
					else
					{
						// The download finishes on a later frame, so CanShowCrossGame stays false
						// until LoadImage adds this entry.
						StartCoroutine(LoadImage(mCrossGame.mImgUrl, mCrossGame.mImgFile));
					}
				}
            }
            catch (Exception e)
            {
                // Any parse or file error ends processing here; fields assigned before the error
                // keep their new values.
                Debug.LogError("exception error: " + e.ToString());
            }
        }
    }


    /// <summary>
    /// Fetches the more-games JSON with a plain GET; each optional key updates its field only when
    /// the response contains it.
    /// </summary>
    public IEnumerator SendMeltatixMoreGames()    // MoreGames 조회
    {
		WWW www = new WWW("http://cdn.example/real_morelist/morelist.json");

        if (GameDebug.VELROVO_LOG) Debug.Log("**** SendMeltatixMoreGames: " + www.url);

        yield return www;

        if (www.error != null) 
		{
            Debug.LogError(www.url + " - " + www.error);

        } else {

            if (GameDebug.VELROVO_LOG) Debug.Log("**** RECEIVE MeltatixMoreGames: " + www.text);

            try
            {
                JSONNode response = JSON.Parse(www.text);

                // 감추기 해야할 앱이 있다면 작업
                if (response["DENY_APPID"] != null)
                {
                    string temp = (string)response["DENY_APPID"];
                    if (string.IsNullOrEmpty(temp) == false)
                    {
                        // Example: "a|b" adds two entries; Split keeps empty segments, so "a||b"
                        // also adds an empty string.
                        string[] Arr = temp.Split('|');
                        foreach (string item in Arr)
                        {
                            mlistDenyAppID.Add(item);
                        }
                    }
                }
                

                // 평가 조건 요율값
                if (response["RATE"] != null)
                {
                    // Percentage used by CanShowMoreGames(true); when RATE is absent the previous
                    // value, initially 0, stays.
                    mRate = response["RATE"].AsInt;
                }

                // Reused by each image block below; each block derives its file name the same way
                // as SendMeltatixCross, by appending .png and keeping the text after the last
                // slash.
                string url = string.Empty;

                if (response["BG_IMG_URL_ROW"] != null)
                {
                    url = response["BG_IMG_URL_ROW"] + ".png";
                    mBgImgFile = url.Substring(url.LastIndexOf('/') + 1);     // 이미지 file 명

                    if (UtilCommon.hasCacheFile(mBgImgFile))
                    {

                        Texture2D texture = new Texture2D(0, 0, TextureFormat.ARGB32, false, true);
                        texture.LoadImage(File.ReadAllBytes(UtilCommon.GetCacheFilePath() + mBgImgFile));

                        m_dicTextureCache[mBgImgFile] = texture;

                    }
                    else
                    {
                        // The file name field is already set, so CanShowMoreGames reports false
                        // until this download stores the texture.
                        StartCoroutine(LoadImage(url, mBgImgFile));
                    }
                }

                if (response["GOTIT_IMG_URL"] != null)
                {
                    url = response["GOTIT_IMG_URL"] + ".png";
                    mGotitImgFile = url.Substring(url.LastIndexOf('/') + 1);     // 이미지 file 명

                    if (UtilCommon.hasCacheFile(mGotitImgFile))
                    {

                        Texture2D texture = new Texture2D(0, 0, TextureFormat.ARGB32, false, true);
                        texture.LoadImage(File.ReadAllBytes(UtilCommon.GetCacheFilePath() + mGotitImgFile));

                        m_dicTextureCache[mGotitImgFile] = texture;

                    }
                    else
                    {
                        StartCoroutine(LoadImage(url, mGotitImgFile));
                    }
                }

                if (response["ICONBACK_IMG_URL"] != null)
                {
                    url = response["ICONBACK_IMG_URL"] + ".png";
                    mIconbackImgFile = url.Substring(url.LastIndexOf('/') + 1);     // 이미지 file 명

                    if (UtilCommon.hasCacheFile(mIconbackImgFile))
                    {

                        Texture2D texture = new Texture2D(0, 0, TextureFormat.ARGB32, false, true);
                        texture.LoadImage(File.ReadAllBytes(UtilCommon.GetCacheFilePath() + mIconbackImgFile));

                        m_dicTextureCache[mIconbackImgFile] = texture;

                    }
                    else
                    {
                        StartCoroutine(LoadImage(url, mIconbackImgFile));
                    }
                }


                if (response["MORE_IMG_URL"] != null)
                {
                    url = response["MORE_IMG_URL"] + ".png";
                    mMoreImgFile = url.Substring(url.LastIndexOf('/') + 1);     // 이미지 file 명

                    if (UtilCommon.hasCacheFile(mMoreImgFile))
                    {

                        Texture2D texture = new Texture2D(0, 0, TextureFormat.ARGB32, false, true);
                        texture.LoadImage(File.ReadAllBytes(UtilCommon.GetCacheFilePath() + mMoreImgFile));

                        m_dicTextureCache[mMoreImgFile] = texture;

                    }
                    else
                    {
                        StartCoroutine(LoadImage(url, mMoreImgFile));
                    }
                }

                if (response["START_IMG_URL"] != null)
                {
                    url = response["START_IMG_URL"] + ".png";
                    mStartImgFile = url.Substring(url.LastIndexOf('/') + 1);     // 이미지 file 명

                    if (UtilCommon.hasCacheFile(mStartImgFile))
                    {

                        Texture2D texture = new Texture2D(0, 0, TextureFormat.ARGB32, false, true);
                        texture.LoadImage(File.ReadAllBytes(UtilCommon.GetCacheFilePath() + mStartImgFile));

                        m_dicTextureCache[mStartImgFile] = texture;

                    }
                    else
                    {
                        StartCoroutine(LoadImage(url, mStartImgFile));
                    }
                }


                if (response["X_IMG_URL"] != null)
                {
                    url = response["X_IMG_URL"] + ".png";
                    mXImgFile = url.Substring(url.LastIndexOf('/') + 1);     // 이미지 file 명

                    if (UtilCommon.hasCacheFile(mXImgFile))
                    {

                        Texture2D texture = new Texture2D(0, 0, TextureFormat.ARGB32, false, true);
                        texture.LoadImage(File.ReadAllBytes(UtilCommon.GetCacheFilePath() + mXImgFile));

                        m_dicTextureCache[mXImgFile] = texture;

                    }
                    else
                    {
                        StartCoroutine(LoadImage(url, mXImgFile));
                    }
                }

                if (response["PACKAGE"] != null)
                {
                    // Each array element becomes one MeltatixGameData; the cache lookup below
                    // reads the mImgFile and mImgUrl of the filled object.
                    JSONNode list = response["PACKAGE"];
                    for (int i = 0; i < list.Count; i++)
                    {
                        JSONNode data = list[i];
                        MeltatixGameData _gameData = new MeltatixGameData();
                        _gameData.setJsonData(data);
                        // A failed image download adds no cache entry, so a single failed download
                        // keeps CanShowMoreGames false.
                        mlistMoreGames.Add(_gameData);


                        if (UtilCommon.hasCacheFile(_gameData.mImgFile))
                        {

                            Texture2D texture = new Texture2D(0, 0, TextureFormat.ARGB32, false, true);
                            texture.LoadImage(File.ReadAllBytes(UtilCommon.GetCacheFilePath() + _gameData.mImgFile));

                            m_dicTextureCache[_gameData.mImgFile] = texture;

                        }
                        else
                        {
                            StartCoroutine(LoadImage(_gameData.mImgUrl, _gameData.mImgFile));
                        }

                        // 해당 app 설치 여부
                        _gameData.hasApp = MgrNative.instance.hasIntentForPackage(_gameData);
                    }
                }

                
            }
            catch (Exception e)
            {
                // An exception, including a FormatException from the installed-app check, stops
                // the loop; items already added stay in the list.
                Debug.LogError("exception erorr: " + e);
            }
		}  
    }


    void convertTexture(byte[] bytes)
    {

    }


    /// <summary>
    /// Downloads one image, caches its texture under fileName and saves it as PNG, so later runs
    /// find the file on disk and skip the download.
    /// </summary>
    System.Collections.IEnumerator LoadImage(string imgUrl, string fileName)
    {
        if(GameDebug.VELROVO_LOG) Debug.Log("loadImage: " + imgUrl);


        WWW www = new WWW(imgUrl);

        yield return www;

        // On failure nothing is cached, so readiness checks for this file stay false.
        if (www.error != null) {

            Debug.LogError("#loadImage Error : " + www.error);

        } else {

            // 캐싱
            Texture2D texture = www.texture;
            // The entry is stored before the null check, so even a null texture counts as present
            // for the readiness checks.
            m_dicTextureCache[fileName] = texture;

            if (texture != null)
            { 
				// Always re-encodes to PNG, matching the .png names the senders build.
				File.WriteAllBytes(UtilCommon.GetCacheFilePath() + fileName, texture.EncodeToPNG());
            }
		}
    }


    /// <summary>
    /// Returns false until SendMeltatixCross has chosen an entry, because the file name is still
    /// empty, and stays false until that image is cached.
    /// </summary>
    public bool CanShowCrossGame()
    {
        // 불러온 이미지가 전부 준비되었는지 검사
        if (string.IsNullOrEmpty(mCrossGame.mImgFile) || !m_dicTextureCache.ContainsKey(mCrossGame.mImgFile))
            return false;


        return true;
    }


    // 이미지 다운로드 완료 체크
    public bool CanShowMoreGames(bool rate)
    { 
        // 불러온 이미지가 전부 준비되었는지 검사(이미지는 유니티 더 가져올수 없음. 리소스를 다 갖고 있어야함.
        if (string.IsNullOrEmpty(mBgImgFile) || !m_dicTextureCache.ContainsKey(mBgImgFile))
            return false;

        if (string.IsNullOrEmpty(mGotitImgFile) || !m_dicTextureCache.ContainsKey(mGotitImgFile))
            return false;

        if (string.IsNullOrEmpty(mIconbackImgFile) || !m_dicTextureCache.ContainsKey(mIconbackImgFile))
            return false;

        if (string.IsNullOrEmpty(mMoreImgFile) || !m_dicTextureCache.ContainsKey(mMoreImgFile))
            return false;

        if (string.IsNullOrEmpty(mStartImgFile) || !m_dicTextureCache.ContainsKey(mStartImgFile))
            return false;

        if (string.IsNullOrEmpty(mXImgFile) || !m_dicTextureCache.ContainsKey(mXImgFile))
            return false;


        // An empty game list passes this loop.
        foreach (MeltatixGameData gameData in mlistMoreGames)
        {
            if (string.IsNullOrEmpty(gameData.mImgFile) || !m_dicTextureCache.ContainsKey(gameData.mImgFile))
                return false;
        }

        // Range(0, 100) yields 0 to 99, and the check passes when the roll is at most mRate. So
        // mRate 30 passes on 31 of 100 rolls, and an mRate of 99 or more always passes.
        if (rate && mRate < UnityEngine.Random.Range(0, 100))
            return false;

		return true;
    }
}
