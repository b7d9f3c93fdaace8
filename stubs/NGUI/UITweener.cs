// Stand-in for NGUI's UITweener: runs the tween in Update with Time.deltaTime and calls the finished callback once at the end.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
	}

	public Method method = Method.Linear;
	public float delay;
	public float duration = 1f;

	float m_time;
	EventDelegate.Callback m_onFinished;

	public void SetOnFinished(EventDelegate.Callback del)
	{
		m_onFinished = del;
	}

	public void ResetToBeginning()
	{
		m_time = 0f;
		sample(0f);
	}

	public void PlayForward()
	{
		enabled = true;
	}

	// 처음부터 다시 재생한다.
	protected void restart(float _duration)
	{
		duration = _duration;
		m_time = 0f;
		enabled = true;
	}

	void Update()
	{
		m_time += Time.deltaTime;
		if (m_time < delay)
			return;

		float factor = duration > 0f ? Mathf.Clamp01((m_time - delay) / duration) : 1f;
		sample(method == Method.EaseIn ? factor * factor : factor);

		if (factor >= 1f)
		{
			enabled = false;
			if (m_onFinished != null)
				m_onFinished();
		}
	}

	protected abstract void sample(float factor);
}
