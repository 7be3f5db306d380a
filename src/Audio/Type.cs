namespace Audio
{
	/// <summary>
	/// The category of a clip: music, or the gameplay sounds that a pause stops.
	/// </summary>
	public enum Type
	{
		Music,
		Gameplay
	}
}
