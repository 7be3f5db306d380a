/*
 * Keeps the menu's panels and widgets and reads each one's shown state from its GameObject's own
 * active flag. It also runs the resume countdown: StartResumeCountdown sets a deadline
 * resumeCountdown seconds ahead, Update ends the pause and suspension and resumes gameplay sounds
 * once Time.time reaches it, and StopResumeCountdown cancels a countdown still running. The dialog
 * panel keeps the Dialog it shows until HideDialog clears it. Awake sets the shared instance that
 * the rest of the game reaches it through.
 */
using UnityEngine;

/// <summary>
/// The menu's panels and widgets. Each IsPanelX tells whether that panel is shown.
/// </summary>
public class GUIController : MonoBehaviour
{
	public static GUIController instance;

	public GameObject panelIni;
	public GameObject panelNews;
	public GameObject panelReward;
	public GameObject panelRateMe;
	public GameObject panelPause;
	public GameObject panelConsumibles;
	public GameObject panelSaveMe;
	public GameObject panelOptions;
	public GameObject panelDialog;
	public GameObject panelInfoMission;
	public GameObject panelInfoRecord;
	public GameObject premiumScreen;
	public GameObject freeBoxButton;
	public GameObject mailButton;
	public UILabel highScoreLabel;
	public float resumeCountdown = 3f;
	public Dialog dialog;

	bool resuming;
	float resumeTime;

	public static GUIController Instance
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
	/// Ends the countdown of a resuming run: the run and its sounds go on.
	/// </summary>
	void Update()
	{
		// For example, a countdown started at Time.time 10 with resumeCountdown 3 ends on the
		// first frame whose Time.time is 13 or more.
		if (resuming && Time.time >= resumeTime)
		{
			resuming = false;
			GameAttribute.gameAttribute.pause = false;
			GameAttribute.gameAttribute.suspended = false;
			SoundManager.Instance.ResumeGameplaySounds();
		}
	}

	public bool IsPanelIni()
	{
		// activeSelf is the object's own flag, so a panel counts as shown even when one of its
		// parents is inactive.
		return panelIni.activeSelf;
	}

	public bool IsPanelNews()
	{
		return panelNews.activeSelf;
	}

	public bool IsPanelReward()
	{
		return panelReward.activeSelf;
	}

	public bool IsPanelRateMe()
	{
		return panelRateMe.activeSelf;
	}

	public bool IsPanelPause()
	{
		return panelPause.activeSelf;
	}

	public bool IsPanelConsumibles()
	{
		return panelConsumibles.activeSelf;
	}

	public bool IsPanelSaveMe()
	{
		return panelSaveMe.activeSelf;
	}

	public bool IsPanelOptions()
	{
		return panelOptions.activeSelf;
	}

	public bool IsPanelDialog()
	{
		return panelDialog.activeSelf;
	}

	public bool IsPanelInfoMission()
	{
		return panelInfoMission.activeSelf;
	}

	public bool IsPanelInfoRecord()
	{
		return panelInfoRecord.activeSelf;
	}

	public bool PlayerIsOnPremiunScreen()
	{
		return premiumScreen.activeSelf;
	}

	/// <summary>
	/// True during the countdown with which a suspended run resumes.
	/// </summary>
	public bool IsResuming()
	{
		return resuming;
	}

	public void StartResumeCountdown()
	{
		resuming = true;
		// Calling this again during a countdown moves the deadline later rather than adding a
		// second countdown.
		resumeTime = Time.time + resumeCountdown;
	}

	public void StopResumeCountdown()
	{
		resuming = false;
	}

	public void FreeBox()
	{
		// The button is shown only when a box is available; that check may also reset the day's
		// count of opened boxes once the reset time has passed.
		freeBoxButton.SetActive(ShopCharacter.Instance.IsFreeBoxAvailable());
	}

	public void SetHighScore(int highScore)
	{
		highScoreLabel.text = highScore.ToString();
	}

	/// <summary>
	/// Shows the banner unless the player bought no-ads, and hides it otherwise.
	/// </summary>
	public void ShowBanner()
	{
		// The saved no-ads purchase wins over everything else, and a banner that is already
		// showing is not shown a second time.
		if (GameData.LoadNoAds())
			LCMBannerAdsManager.Instance.HideMobusiBannerAd();
		else if (!LCMBannerAdsManager.Instance.IsShowed)
			LCMBannerAdsManager.Instance.ShowMobusiBannerAd();
	}

	public void EnableMailBtt()
	{
		mailButton.SetActive(true);
	}

	public void DisableMailBtt()
	{
		mailButton.SetActive(false);
	}

	/// <summary>
	/// A second dialog replaces the reference to the first, and the same panel shows whichever one
	/// was set last.
	/// </summary>
	public void ShowDialog(Dialog shown)
	{
		dialog = shown;
		panelDialog.SetActive(true);
	}

	public void HideDialog()
	{
		dialog = null;
		panelDialog.SetActive(false);
	}
}
