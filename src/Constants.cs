/*
 * Shared read-only vectors, plus the identity rotation built from zero Euler angles.
 */
using UnityEngine;

public class Constants
{
	public static readonly Vector3 VectorZero = Vector3.zero;
	public static readonly Vector3 VectorOne = Vector3.one;
	public static readonly Quaternion RotationZero = Quaternion.Euler(VectorZero);
}
