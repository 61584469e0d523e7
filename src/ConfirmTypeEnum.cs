/// <summary>
/// Ids of the confirm and notice texts in Resources/Text/TextTable (read by TextManager.GetConfirm).
/// The value is the number in the name.
/// </summary>
public enum ConfirmTypeEnum
{
	Confirm_1 = 1,
	Confirm_4 = 4,
	Confirm_5 = 5,
	Confirm_6 = 6,
	Confirm_7 = 7,
	Confirm_8 = 8,
	Confirm_9 = 9,
	Confirm_10 = 10,
	Confirm_11 = 11,
	Confirm_12 = 12,
	Confirm_13 = 13,
	Confirm_14 = 14,
	Confirm_15 = 15,
	Confirm_16 = 16,
	Confirm_17 = 17,
	Confirm_18 = 18,
	Confirm_19 = 19,
	Confirm_20 = 20,
	Confirm_21 = 21,
	Confirm_22 = 22,
	Confirm_23 = 23,
	Confirm_24 = 24
}
