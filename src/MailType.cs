/// <summary>
/// Mail reward kinds; each item kind sits three above its ItemType value.
/// </summary>
public enum MailType
{
	Heart = 0,
	Dia = 1,
	Coin = 2,
	Easy = 3,
	Glass = 4,
	Hammer = 5,
	Tornado = 6,
	Finger = 7,
	Hint = 8
}
