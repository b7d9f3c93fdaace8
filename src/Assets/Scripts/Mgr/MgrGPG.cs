/*
 * Holds a singleton component, found in the scene or created on demand, that lazily builds an
 * AndroidGameService on first access to gameService and hands this component to it through
 * mInstance.
 */
using UnityEngine;

public class MgrGPG : MonoBehaviour
{
	private static MgrGPG s_Instance;
    public static MgrGPG instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(MgrGPG)) as MgrGPG;
            }
			
            //Object 가 Null 이라면 새로 생성해서 넣어준다.
            if (s_Instance == null)
            {
                var go = new GameObject("MgrGPG");
                s_Instance = go.AddComponent(typeof(MgrGPG)) as MgrGPG;
            }
			
            return s_Instance;
        }
    }
	
	private BaseGameService mGameService = null;
    /// <summary>
    /// The service is created only once, and every later access returns the same instance.
    /// </summary>
    public BaseGameService gameService
    {
        get
        {
			if(mGameService == null)
			{
				mGameService = new AndroidGameService();
				mGameService.mInstance = this;
			}
			return mGameService;
        }
    }
}
