/// <summary>
/// Card lifecycle states; CARD_INIT is an alias of CARD_NONE, both zero.
/// </summary>
public enum CardState
{
	CARD_NONE = 0,
	CARD_INIT = CARD_NONE,
	CARD_GAME = 1,
	CARD_DESTROY = 2,
	CARD_DIE = 3
}
