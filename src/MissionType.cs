/// <summary>
/// Mission kinds; Cookie is an alias of Coin, so both equal one.
/// </summary>
public enum MissionType
{
	None = 0,
	Coin = 1,
	Dia = 2,
	Cookie = Coin
}
