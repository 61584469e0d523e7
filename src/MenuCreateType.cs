/// <summary>
/// Four menu creation kinds, numbered zero to three in declared order.
/// </summary>
public enum MenuCreateType
{
	Init = 0,
	Next,
	Retry,
	Stop
}
