using UnityEngine;

public class TranslationsManager : MonoBehaviour
{
	static TranslationsManager instance;

	public static TranslationsManager Instance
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

	/// <summary>
	/// A term as "CATEGORY/TERM", from the same source as Missions'.
	/// </summary>
	public string GetTranslationWithFullId(string fullId)
	{
		return Missions.instance.GetLanguageSource().GetTermTranslation(fullId);
	}
}
