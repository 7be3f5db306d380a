/*
 * Shows a bottom banner ad through the mediation layer and raises the bottom edge of every
 * camera's viewport by the banner's height; hiding the banner restores full-screen viewports. One
 * instance survives scene loads as Instance. ShowMobusiBannerAd only requests the banner.
 * UpdateBannerSize moves the cameras, and only while IsShowed is false, which means its first call
 * after start or after a hide.
 */
using UnityEngine;

public class LCMBannerAdsManager : MonoBehaviour
{
	public Rect BannerRect { get; private set; }
	public bool IsShowed { get; private set; }

	private static float bannerHeightPhone = 150;
	private static float bannerHeightTablet = 90;
	private bool initBanner = false;
	private Rect lastBannerRect = new Rect();

	public static LCMBannerAdsManager Instance;

	private const string BLACK_CAMERA_TAG = "BlackCamera";

	void Awake()
	{
		IsShowed = false;

		if (Instance == null)
		{
			// Later copies destroy only their component, which leaves their GameObject in place.
			Instance = this;
			DontDestroyOnLoad (Instance.gameObject);
		}
		else
			Destroy(this);
	}

	System.Collections.IEnumerator WaitForShowBanner() {
		var i = 0;
		var initialWait = new WaitForSeconds(3f);
		yield return initialWait;
		// After the first wait it polls every 3 seconds up to 10 times, so the banner has at most
		// about 33 seconds to become ready.
		while (!LabCaveMediation.isBannerReady() && i < 10) {
			i++;
			yield return initialWait;
		}
		// The banner is requested only once it is ready.
		if (LabCaveMediation.isBannerReady()) {
			LabCaveMediation.ShowBannerWithZone("banner", LabCaveMediationBannerSettings.SMART_BOTTOM);
		}
	}

	public void UpdateBannerSize() {
		BannerRect = lastBannerRect = new Rect(0, 0, 0, LabCaveMediation.bannerSize.y);

		Debug.Log("LCMMEDIATION --> LCMBannerAdsManager: ShowMobusiBannerAd");
		Debug.Log("LCMMEDIATION --> BannerSize X: " + LabCaveMediation.bannerSize.x);
		Debug.Log("LCMMEDIATION --> BannerSize Y: " + LabCaveMediation.bannerSize.y);
		Debug.Log("LCMMEDIATION --> Is Showed" + IsShowed);

		if (!IsShowed) {
			BannerRect = lastBannerRect;
			ChangeCamerasRect(BannerRect);
		}

		IsShowed = true;
	}

	public void ShowMobusiBannerAd()
	{
		StartCoroutine(WaitForShowBanner());
	}

	public void HideMobusiBannerAd()
	{
		BannerRect = new Rect();
		ChangeCamerasRect(BannerRect);

		IsShowed = false;
		LabCaveMediation.HideBanner();
	}

	private void ChangeCamerasRect(Rect rect)
	{
		Camera[] allCams = Camera.allCameras;

		// A height of -1 or less only stores a default height for the device class and leaves the
		// cameras untouched.
		if (rect.height <= -1)
		{
			BannerRect = lastBannerRect = new Rect(0, 0, 0, isTablet() ? bannerHeightTablet : bannerHeightPhone);
			return;
		}

		Rect otherCamRect;

		if (rect.height <= 0)
			otherCamRect = new Rect(0, 0, 1, 1);
		else
		{
			// Converts pixels to a viewport fraction: a 150-pixel banner on a 1920-pixel-tall
			// screen lifts each camera's bottom edge to about 0.078.
			float newY = rect.height / Screen.height;
			otherCamRect = new Rect(0, newY, 1, 1);

			Debug.Log("New y-axis height of cameras: " + otherCamRect.y);
		}

		for (int i = 0; i < allCams.Length; i++)
		{
			var cam = allCams[i];

			// BlackCamera camera must keep its dimensions
			if (!cam.CompareTag(BLACK_CAMERA_TAG))
			{
				cam.rect = otherCamRect;
			}
		}
	}

	public bool isTablet()
	{
		float screenWidthInches = Screen.width / Screen.dpi;
		float screenHeightInches = Screen.height / Screen.dpi;

		// Screen diagonal in inches: 1080 by 1920 pixels at 400 dpi gives about 5.5, which counts
		// as a phone.
		float screenSizeInches = Mathf.Sqrt(
			Mathf.Pow(screenWidthInches, 2) + Mathf.Pow(screenHeightInches, 2));

		return screenSizeInches >= 6.5f;
	}
}
