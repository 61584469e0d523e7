using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message with OK and Cancel; the answer goes to Target's method named by function as true or
/// false.
/// </summary>
public class ConfirmPopup : MonoBehaviour
{
	[HideInInspector] public GameObject Target;
	[HideInInspector] public string function;
	[HideInInspector] public string message;

	public Text textContent;

	void Start()
	{
		textContent.text = message;
	}

	void Update()
	{
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
		{
			OnClickBtnCancel();
		}
	}

	public void OnClickBtnOk()
	{
		Answer(true);
	}

	public void OnClickBtnCancel()
	{
		Answer(false);
	}

	private void Answer(bool isOk)
	{
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
		PopupManager.Instance.DestoryPopup(gameObject);

		if (Target != null && !string.IsNullOrEmpty(function))
		{
			Target.SendMessage(function, isOk, SendMessageOptions.DontRequireReceiver);
		}
	}
}
