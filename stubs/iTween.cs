/*
 * Stand-in for the iTween tweening library, not iTween itself: ValueTo alone, as MxButton uses it.
 * Each tween is a component on its target that eases "from" to "to" over "time" seconds
 * ("easeoutquart", else linear), sends "onupdate" with each value and "oncomplete" at the end,
 * on unscaled time when "ignoretimescale" is true, then removes itself.
 */
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	Hashtable m_args;
	float m_elapsed;

	public static Hashtable Hash(params object[] p_args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < p_args.Length; i += 2)
		{
			table[p_args[i]] = p_args[i + 1];
		}
		return table;
	}

	public static void ValueTo(GameObject p_target, Hashtable p_args)
	{
		p_target.AddComponent<iTween>().m_args = p_args;
	}

	void Update()
	{
		m_elapsed += true.Equals(m_args["ignoretimescale"]) ? Time.unscaledDeltaTime : Time.deltaTime;
		float duration = Convert.ToSingle(m_args["time"]);
		float progress = Math.Min(m_elapsed / duration, 1f);
		if ("easeoutquart".Equals(m_args["easetype"]))
		{
			progress = 1f - (float)Math.Pow(1f - progress, 4);
		}
		float from = Convert.ToSingle(m_args["from"]);
		gameObject.SendMessage((string)m_args["onupdate"], from + (Convert.ToSingle(m_args["to"]) - from) * progress);
		if (m_elapsed >= duration)
		{
			if (m_args["oncomplete"] is string complete)
			{
				gameObject.SendMessage(complete);
			}
			Destroy(this);
		}
	}
}
