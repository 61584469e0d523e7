using UnityEngine;

/// <summary>
/// The game's clips, loaded from Resources/Sounds by the enum names.
/// </summary>
public class SoundList : MonoBehaviour
{
	public AudioClip getBgmClip(SoundBType type)
	{
		return Resources.Load("Sounds/" + type, typeof(AudioClip)) as AudioClip;
	}

	public AudioClip getEffectClip(SoundEType type)
	{
		return Resources.Load("Sounds/" + type, typeof(AudioClip)) as AudioClip;
	}
}
