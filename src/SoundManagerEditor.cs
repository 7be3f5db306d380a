using UnityEngine;
using Audio;

/// <summary>
/// Fields the Inspector can show; Update does nothing.
/// </summary>
[ExecuteInEditMode]
public class SoundManagerEditor : MonoBehaviour 
{
	public bool updateVolume;
	public float volumeBtt = .5f;

	// Update is called once per frame
	void Update () 
	{
	}
}
