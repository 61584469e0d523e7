using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One item button of the board: its stock count and whether it is pressed (armed).
/// </summary>
public class GameItemManager : MonoBehaviour
{
	public Text textCount;
	public GameObject objPressed;

	private bool itemPressed;
	private int itemCount;

	public bool ItemPressed
	{
		get { return itemPressed; }
		set
		{
			itemPressed = value;
			objPressed.SetActive(value);
		}
	}

	public int ItemCount
	{
		get { return itemCount; }
		set
		{
			itemCount = value;
			textCount.text = string.Format("{0}", value);
		}
	}
}
