/// <summary>
/// Seven item kinds with fixed values from zero to six.
/// </summary>
public enum ItemType
{
	Easy = 0,
	Glass = 1,
	Hammer = 2,
	Tornado = 3,
	Finger = 4,
	Hint = 5,
	PlusTime = 6
}
