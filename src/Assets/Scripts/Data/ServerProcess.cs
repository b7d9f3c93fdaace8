/*
 * A persistent MonoBehaviour that hosts web-request coroutines for objects that cannot run
 * coroutines themselves. The instance getter reuses the one in the scene or creates a new
 * GameObject for it, and Awake keeps that object alive across scene loads. sendVelrovoReward
 * builds the request from the device UUID in UserData and hands the response body, or null on
 * error, to the callback.
 */
using UnityEngine;
using System.Collections;

// 서버 요청
public class ServerProcess : MonoBehaviour
{
	const string REWARD_URL = "http://reward.example/reward?device=";

	static ServerProcess s_Instance = null;
	public static ServerProcess instance
	{
		get
		{
			// Looks for a ServerProcess already in the scene first, so a placed one is reused
			// instead of a second one being created.
			if(s_Instance == null)
				s_Instance = FindObjectOfType(typeof(ServerProcess)) as ServerProcess;
			if(s_Instance == null)
			{
				GameObject obj = new GameObject("ServerProcess");
				s_Instance = obj.AddComponent(typeof(ServerProcess)) as ServerProcess;
			}

			return s_Instance;
		}
	}

	void Awake()
	{
		DontDestroyOnLoad(this);
	}

	// 이 기기의 보상 조회: 결과 text (오류면 null) 로 callback
	public void sendVelrovoReward(System.Action<string> callback)
	{
		StartCoroutine(requestVelrovoReward(callback));
	}

	IEnumerator requestVelrovoReward(System.Action<string> callback)
	{
		string url = REWARD_URL + UserData.instance.UUID;
		WWW www = new WWW(url);

		if (GameDebug.VELROVO_LOG) Debug.Log("**** sendVelrovoReward: " + url);

		yield return www;

		// On a failed request the error is logged and the callback still runs, with null, so
		// callers must check for null before using the text.
		if (www.error != null)
		{
			Debug.LogError(www.url + " - " + www.error);
			callback(null);
		}
		else
		{
			callback(www.text);
		}
	}
}
