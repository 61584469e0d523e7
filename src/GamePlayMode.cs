/// <summary>
/// Play modes in declared order, valued zero to six, StroyMode to TestServerMode.
/// </summary>
public enum GamePlayMode
{
	StroyMode = 0,
	StroyCaveMode,
	HalloweenMode,
	BattleMode,
	TestLocalMode,
	TestLocalGrayMode,
	TestServerMode
}
