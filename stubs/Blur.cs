// Stand-in for the standard assets' Blur image effect: a component that can be enabled, nothing rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class Blur : MonoBehaviour
	{
	}
}
