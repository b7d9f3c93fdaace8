/*
 * Loops a loading sprite animation while raising the panel depth, and stops it by resetting the
 * sprite and dropping the depth.
 */
using UnityEngine;
using System.Collections;

public class LoadingObject : MonoBehaviour {

	public UISprite mLoadingSprite;
	public float m_loadingTimeDelay = 0.0f;

	void Start () {
	}
	
	void Update () {
	}

	public void StartLoading () {
				StartCoroutine("SpriteAction");
				gameObject.GetComponent<UIPanel> ().depth = 100;
	}

	public void StopLoading () {
				StopCoroutine("SpriteAction");
				mLoadingSprite.spriteName = "_common_loading_0";
				gameObject.GetComponent<UIPanel> ().depth = -1;
	}

	/// <summary>
	/// Shows frames 0 to 9 every 0.05 s: after frame 9, i becomes -1 and wraps to 0, so it runs
	/// until StopCoroutine.
	/// </summary>
	IEnumerator SpriteAction()
	{
		int creatcount = 0;
		mLoadingSprite.spriteName = "_common_loading_0";
		for (int i = 0; i < 11; i++)
		{
			yield return new WaitForSeconds(0.05f);
			mLoadingSprite.spriteName = "_common_loading_" + i;
			creatcount++;
			if (creatcount == 10)
			{
				creatcount = 0;
				i = -1;
			}
		}
	}


}
