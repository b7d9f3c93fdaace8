// Stand-in for iTween: MoveTo and the camera fade run in Update with Time.deltaTime and send their onupdate/oncomplete messages.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each tween runs from Update once its delay has passed, moving a position or a shared fade
/// amount, and then sends its onupdate and oncomplete messages. Unlike iTween, whose camera fade
/// draws a texture over the screen, the fade object in this stub is an empty GameObject, so fading
/// changes only a number.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInCirc,
		easeOutCirc,
	}

	static List<iTween> s_tweens = new List<iTween>();
	static GameObject s_cameraFade;
	static float s_fadeAmount;

	Dictionary<string, object> m_args;
	GameObject m_owner;
	bool m_isFade;
	bool m_started;
	float m_time;
	float m_delay;
	float m_duration;
	bool m_isLocal;
	Vector3 m_from;
	Vector3 m_to;
	float m_fadeFrom;
	float m_fadeTo;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		launch(target, args, false);
	}

	// 화면 페이드용 오브젝트.
	public static GameObject CameraFadeAdd()
	{
		if (s_cameraFade == null)
		{
			s_cameraFade = new GameObject("iTween Camera Fade");
			s_fadeAmount = 0f;
		}
		return s_cameraFade;
	}

	public static void CameraFadeTo(Hashtable args)
	{
		launch(s_cameraFade, args, true);
	}

	// 진행 중인 트윈을 oncomplete 없이 끝낸다.
	public static void Stop()
	{
		foreach (iTween tween in s_tweens.ToArray())
			tween.stop();
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in s_tweens.ToArray())
			if (tween.m_owner == target)
				tween.stop();
	}

	// 같은 오브젝트의 이전 트윈은 새 트윈으로 바뀐다.
	static void launch(GameObject target, Hashtable args, bool isFade)
	{
		Stop(target);

		iTween tween = target.AddComponent<iTween>();
		tween.m_args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry entry in args)
			tween.m_args[(string)entry.Key] = entry.Value;
		tween.m_owner = target;
		tween.m_isFade = isFade;
		tween.m_duration = tween.number("time", 1f);
		tween.m_delay = tween.number("delay", 0f);
		s_tweens.Add(tween);
	}

	void Update()
	{
		m_time += Time.deltaTime;
		if (m_time < m_delay)
			return;

		if (!m_started)
		{
			m_started = true;
			begin();
		}

		float t = m_duration > 0f ? Mathf.Clamp01((m_time - m_delay) / m_duration) : 1f;
		apply(t < 1f ? ease(t) : 1f);
		send("onupdate");

		if (t >= 1f)
		{
			stop();
			send("oncomplete");
		}
	}

	void OnDestroy()
	{
		s_tweens.Remove(this);
	}

	void begin()
	{
		if (m_isFade)
		{
			m_fadeFrom = s_fadeAmount;
			m_fadeTo = number("amount", 0f);
			return;
		}

		m_isLocal = m_args.ContainsKey("islocal") && (bool)m_args["islocal"];
		m_from = m_isLocal ? transform.localPosition : transform.position;
		m_to = m_from;
		if (m_args.ContainsKey("position"))
		{
			m_to = (Vector3)m_args["position"];
		}
		else
		{
			m_to.x = number("x", m_from.x);
			m_to.y = number("y", m_from.y);
			m_to.z = number("z", m_from.z);
		}
	}

	void apply(float f)
	{
		if (m_isFade)
		{
			s_fadeAmount = m_fadeFrom + (m_fadeTo - m_fadeFrom) * f;
			return;
		}

		Vector3 pos = f < 1f ? m_from + (m_to - m_from) * f : m_to;
		if (m_isLocal)
			transform.localPosition = pos;
		else
			transform.position = pos;
	}

	float ease(float t)
	{
		// With no easetype this stub moves linearly, while iTween defaults to easeOutExpo.
		if (!m_args.ContainsKey("easetype"))
			return t;

		switch ((EaseType)m_args["easetype"])
		{
		case EaseType.easeInCirc:
			return 1f - Mathf.Sqrt(1f - t * t);
		case EaseType.easeOutCirc:
			return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
		}
		return t;
	}

	// onupdate / oncomplete 메시지를 대상 오브젝트에 보낸다.
	void send(string key)
	{
		string method = m_args.ContainsKey(key) ? m_args[key] as string : null;
		if (string.IsNullOrEmpty(method))
			return;

		GameObject target = m_args.ContainsKey(key + "target") ? m_args[key + "target"] as GameObject : null;
		if (target == null)
			target = m_owner;

		object param = m_args.ContainsKey(key + "params") ? m_args[key + "params"] : null;
		if (param != null)
			target.SendMessage(method, param);
		else
			target.SendMessage(method);
	}

	float number(string key, float fallback)
	{
		return m_args.ContainsKey(key) ? Convert.ToSingle(m_args[key]) : fallback;
	}

	void stop()
	{
		s_tweens.Remove(this);
		enabled = false;
		Destroy(this);
	}
}
