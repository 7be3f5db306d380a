using UnityEngine;

public class GameController : MonoBehaviour
{
	public static GameController instace;

	public bool noAds;

	public static GameController Instance
	{
		get
		{
			return instace;
		}
	}

	void Awake()
	{
		instace = this;
		noAds = GameData.LoadNoAds();
	}

	public bool IsPlaying()
	{
		return GameAttribute.gameAttribute.isPlaying;
	}

	/// <summary>
	/// Gives the save-me panel back after a purchase started from it didn't end.
	/// </summary>
	public void ResetSaveMe()
	{
		GUIController.instance.panelConsumibles.SetActive(false);
		GUIController.instance.panelSaveMe.SetActive(true);
	}

	/// <summary>
	/// Revives the player and closes the save-me panel and the store opened from it.
	/// </summary>
	public void SaveMe()
	{
		GameAttribute.gameAttribute.life = 1;
		GUIController.instance.panelConsumibles.SetActive(false);
		GUIController.instance.panelSaveMe.SetActive(false);
	}
}
