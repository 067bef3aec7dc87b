using System.Collections;
using UnityEngine;

public class Methods
{
	// Counts text from from to to over duration seconds of frames, ending on to.
	public static Coroutine AnimateText(MonoBehaviour owner, TextMesh text, int from, int to, float duration)
	{
		return owner.StartCoroutine(countText(text, from, to, duration));
	}

	private static IEnumerator countText(TextMesh text, int from, int to, float duration)
	{
		for (float time = 0; time < duration; time += Time.deltaTime)
		{
			text.text = (from + (int)((to - from) * (time / duration))).ToString();
			yield return null;
		}
		text.text = to.ToString();
	}
}
