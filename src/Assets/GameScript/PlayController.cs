/*
 * Stores the latest awakened instance statically and shows or hides its GameObject on request.
 */
using UnityEngine;

public class PlayController : MonoBehaviour
{
	public static PlayController Instance;
	
	private void Awake()
	{
		Instance = this;
	}
	
	private void Start()
	{
		
	}
	
	void Update()
	{
		
	}
	
	public void ShowEnd()
	{
		gameObject.SetActive(false);
	}
	
	public void ShowStart()
	{
		gameObject.SetActive(true);
	}
}
