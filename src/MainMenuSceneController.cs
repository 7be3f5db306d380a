/*
 * Tells through IsAnimation whether the menu's opening animation is still running, which lasts for
 * animationTime seconds after Start.
 */
using UnityEngine;

public class MainMenuSceneController : MonoBehaviour
{
	static MainMenuSceneController instance;

	public float animationTime = 2f;

	float animationEnd;

	public static MainMenuSceneController Instance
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
		animationEnd = Time.time + animationTime;
	}

	/// <summary>
	/// True while the menu's opening animation runs.
	/// </summary>
	public bool IsAnimation()
	{
		return Time.time < animationEnd;
	}
}
