/*
 * Turns a Blur image effect on while any of the listed GUI panels is open and off otherwise,
 * checking the GUI controller on every physics step.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[RequireComponent(typeof(Blur))]
public class BlurController : MonoBehaviour 
{
	Blur blur;

	public void EnableBlur()
	{
		blur.enabled = true;
	}

	public void DisableBlur()
	{
		blur.enabled = false;
	}

	public bool IsBlurEnabled()
	{
		return blur.enabled;
	}

	public void SetBlurEnabledIf(bool conditionResult)
	{
		// Enabled is written only when the wanted state differs from the current one.
		if (blur.enabled != conditionResult)
		{
			blur.enabled = conditionResult;
		}
	}

	bool activePanelRequiresBlur()
	{
		return GUIController.instance.IsPanelOptions() || GUIController.instance.IsPanelSaveMe() || GUIController.instance.IsPanelNews() || 
		GUIController.instance.IsPanelDialog() || GUIController.instance.IsPanelInfoMission() || GUIController.instance.IsPanelInfoRecord() || 
		GUIController.instance.IsPanelConsumibles() || GUIController.instance.IsPanelPause();
	}

	void Start()
	{
		// RequireComponent ensures the Blur exists; the effect stays off until the first
		// FixedUpdate check.
		blur = GetComponent<Blur>();

		DisableBlur();
	}

	void FixedUpdate()
	{
		SetBlurEnabledIf(activePanelRequiresBlur());
	}
}
