using UnityEngine;

/// <summary>
/// The hero on the story map; it stands on the icon of the given stage.
/// </summary>
public class MapHeroController : GameDefine
{
	public GameObject objChar;

	public void InitHeroPosition(int idx)
	{
		transform.localPosition = new Vector3(getIconPosX(idx), getIconPosY(idx), 0);
	}

	public void HideChar()
	{
		objChar.SetActive(false);
	}

	public void ShowChar()
	{
		objChar.SetActive(true);
	}
}
