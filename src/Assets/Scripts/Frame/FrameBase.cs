/*
 * The abstract base for screens driven by a RootBase. OnInit stores the root. OnEnter and OnLeave
 * set the active flag and the GameObject's active state together, and Escape asks the root to
 * detach this frame by its name. m_Name and m_Type are never set here; if a subclass leaves them
 * unset, they read as the enums' first values, MainLobby and Main.
 */
using UnityEngine;

public abstract class FrameBase : MonoBehaviour
{
	protected RootBase m_Root;
	protected FRAME_NAME m_Name;
	protected FRAME_TYPE m_Type;

	/// <summary>
	/// Tracks only OnEnter and OnLeave calls. It can differ from the GameObject's real active state
	/// if something else toggles that object.
	/// </summary>
	private bool m_isActive = false;

	//-------------------------------------------------------------------------------------------------------
	public virtual void OnInit(RootBase root)
	{
		m_Root = root;
	}

	public virtual void OnEnter()
	{
		m_isActive = true;
		gameObject.SetActive(true);
	}

	public virtual void OnLeave()
	{
		m_isActive = false;
		gameObject.SetActive(false);
	}

	// back key: a modal closes itself
	public virtual void Escape()
	{
		// Needs OnInit to have run first; with no root stored, this call throws
		// NullReferenceException.
		m_Root.DetachFrame(m_Name);
	}

	public virtual void SetData(object data1, object data2)
	{
	}

	//-------------------------------------------------------------------------------------------------------
	public bool IsActive()
	{
		return m_isActive;
	}

	public FRAME_NAME GetFrameName()
	{
		return m_Name;
	}

	public FRAME_TYPE GetFrameType()
	{
		return m_Type;
	}
}
