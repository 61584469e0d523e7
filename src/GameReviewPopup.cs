/*
 * Shows a two-button prompt whose texts come from the confirm table, and reports the choice to
 * Target by calling the method named in function. It passes true for OK and false for cancel, and
 * on Android the back key acts as cancel. Both paths close the popup first, then message Target,
 * skipping the message when Target is null.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameReviewPopup : MonoBehaviour 
{
	[HideInInspector]
	public GameObject Target;
	[HideInInspector]
	public string function;

    public Text textHelp;
    public Text textHelpSub;
    public Text textOk;
    public Text textCancel;

	void Start () 
    {
        textHelp.text       = TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_13);
        textHelpSub.text    = TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_14);
        textOk.text         = TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_15);
        textCancel.text     = TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_16);
	}

	void Update ()
    {
		if (Application.platform == RuntimePlatform.Android)
		{		
			if (Input.GetKeyUp(KeyCode.Escape))
			{
                OnClickBtnCancel();
			}
		}
	}

	public void OnClickBtnOk()
	{
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
		PopupManager.Instance.DestoryPopup(gameObject);
		if (Target != null)
		{
			Target.SendMessage(function, true, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void OnClickBtnCancel()
	{
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
		PopupManager.Instance.DestoryPopup(gameObject);
        if (Target != null)
        {
            Target.SendMessage(function, false, SendMessageOptions.DontRequireReceiver);
        }
	}
}
