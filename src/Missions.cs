using UnityEngine;

/// <summary>
/// Holds the game's texts, read from the texts file in Resources.
/// </summary>
public class Missions : MonoBehaviour
{
	public static Missions instance;

	LanguageSource languageSource;

	void Awake()
	{
		instance = this;
		languageSource = new LanguageSource(((TextAsset)Resources.Load("Texts")).text);
	}

	public LanguageSource GetLanguageSource()
	{
		return languageSource;
	}
}
