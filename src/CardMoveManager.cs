/*
 * Flies a copy of a collected card or present from startPos to the card box, then hands its
 * CardManager to CardBoxManager.ContainerCard and destroys itself. gameBoardMgr must be assigned
 * before CardMgr, and CardMgr before Start, because Start reads isPresent to pick the target
 * offset.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CardMoveManager : MonoBehaviour {
	public GameObject objCard;
	public GameObject objPresent;
	public Image spCardBg;
	public Image spCardIcon;
	public Animator animator;

	[HideInInspector]
	public GameBoardManager gameBoardMgr;
	[HideInInspector]
	public CardBoxManager boxMgr;
	[HideInInspector]
	public Vector3 startPos;

	private Vector3 centerPos, endPos;

	private float startTime;
	private CardManager cardMgr;

	private bool isPresent;

	private bool isMoveUp = true;
	private bool isFinishCheck = true;

	// Use this for initialization
	void Start () {
		endPos = boxMgr.gameObject.transform.parent.localPosition;

		if (isPresent) {
			endPos.x -= 65;
			endPos.y -= 160;
		}
		else {
			if (GameDataManager.Instance.GamePlayMode == GamePlayMode.HalloweenMode) {

			}
			else if (GameDataManager.Instance.GamePlayMode == GamePlayMode.BattleMode) {

			}
			else {
				endPos.x += 26f;
			}

			if (GameDataManager.Instance.IsTimerMode) {
				endPos.y -= 125f;
			}
			else {
				endPos.y -= 110f;
			}
		}

		float distance = System.Math.Abs( startPos.x - endPos.x );

		// The arc's midpoint sits at most 60 units short of the target in x and 80 above it. For
		// example, startPos.x 300 and endPos.x 100 give centerPos.x 160.
		if (distance > 60.0f) {
			if (endPos.x > startPos.x) {
				centerPos.x = endPos.x - 60.0f;
			}
			else {
				centerPos.x = endPos.x + 60.0f;
			}
		}
		else {
			centerPos.x = startPos.x;
		}

		centerPos.y = endPos.y + 80f;

		if (animator != null) {
			animator.SetTrigger("CardMoveDown");
		}

		startTime = Time.time;
	}

	void Update () {
		float distance = 0f;

		if (isMoveUp) {
			// The first phase rises toward centerPos at 1500 units per second until it reaches
			// that height.
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, centerPos, Time.deltaTime*1500);
			if (transform.localPosition.y >= centerPos.y) {
				isMoveUp = false;
			}
		}
		else if (isFinishCheck) {
			// fracComplete counts from Start rather than from the phase change, and each frame
			// slerps from the current position, so the approach speeds up. Within 10 units the box
			// takes the card once, guarded by isFinishCheck.
			float fracComplete = (Time.time - startTime) / 3f;
			transform.localPosition = Vector3.Slerp(transform.localPosition, endPos, fracComplete);
			distance = csMath.getDistance(transform.localPosition, endPos);

			if (distance <= 10f) {
				StartCoroutine(DestroyCardMove());
				isFinishCheck = false;
			}
		}
	}

	IEnumerator DestroyCardMove()
	{
		boxMgr.ContainerCard(CardMgr, isPresent);
		
		yield return null;
		Destroy(this.gameObject);
	}

	public CardManager CardMgr {
		get {
			return cardMgr;
		}
		set {
			cardMgr = value;
			isPresent = cardMgr.GemType == GemType.PRESENT;

			objCard.SetActive(!isPresent);
			objPresent.SetActive(isPresent);

			if (!isPresent) {
				spCardIcon.sprite = gameBoardMgr.GetSpriteCard("card_" + string.Format("{0:D3}", cardMgr.CardNum));
			}
		}
	}
}
