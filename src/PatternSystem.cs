using System.Collections;
using UnityEngine;

/// <summary>
/// Loads the road's patterns, one a frame, from Start.
/// </summary>
public class PatternSystem : MonoBehaviour
{
	public static PatternSystem instance;

	public int patternCount = 20;

	int loaded;

	public static PatternSystem Instance
	{
		get
		{
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		StartCoroutine(loadPatterns());
	}

	IEnumerator loadPatterns()
	{
		while (loaded < patternCount)
		{
			loaded++;
			yield return null;
		}
	}

	/// <summary>
	/// From 0 to 100.
	/// </summary>
	public float GetLoadingPercent()
	{
		return loaded * 100f / patternCount;
	}

	public bool GetLoadingComplete()
	{
		return loaded == patternCount;
	}
}
