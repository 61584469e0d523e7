/// <summary>
/// Two background tracks; PS_BGM_MAX equals two, which is their count.
/// </summary>
public enum SoundBType
{
	PS_BGM_01 = 0,
	PS_BGM_02,
	PS_BGM_MAX
}
