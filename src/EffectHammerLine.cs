/*
 * Builds two columns of 14 star images in a container and runs a pulse along them. Each step
 * enlarges one star and its two neighbours, moving down the left column while the right column
 * mirrors it upward.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class EffectHammerLine : MonoBehaviour {

	public GameObject objContainer = null;

	public List<Sprite> stars;

	float delayTime = 0.1f;

	List<Image> starLeft = new List<Image>();
	List<Image> starRight = new List<Image>();

	int aniIdx = 0;
	int largeStarIdx = 0;

	/// <summary>
	/// Stars per column. Update indexes both lists up to this count, so every star prefab needs an
	/// Image child.
	/// </summary>
	const int MAX_STAR_CNT = 14;

	void Awake()
	{
		for (int i = 0; i < MAX_STAR_CNT; i++) {

			GameObject obj = Instantiate (Resources.Load ("_Prefabs/Effect/hammerStar"), Vector3.zero, Quaternion.identity ) as GameObject;
			obj.transform.SetParent ( objContainer.transform );
			// Rows step 60 units down from y 360, so star 13 sits at y -420. The right column uses
			// x 295.
			obj.transform.localPosition = new Vector3 ( -295, (360 - (i * 60) ), 0 );
			obj.transform.localScale = Vector3.one;
			obj.name = string.Format ("Star_L_{0:D3}", i);

			Image bg = obj.GetComponentInChildren<Image> ();

			if ( bg != null )
			{
				// Sprites alternate by row parity between stars[0] and stars[1], so the list needs
				// at least two entries.
				if ( (i % 2) == aniIdx )
				{
					bg.sprite = stars [i % 2];
				}
				else
				{
					bg.sprite = stars [i % 2];
				}

				starLeft.Add ( bg );
			}
		}

		for (int i = 0; i < MAX_STAR_CNT; i++) {

			GameObject obj = Instantiate (Resources.Load ("_Prefabs/Effect/hammerStar"), Vector3.zero, Quaternion.identity ) as GameObject;
			obj.transform.SetParent ( objContainer.transform );
			obj.transform.localPosition = new Vector3 ( 295, (360 - (i * 60) ), 0 );
			obj.transform.localScale = Vector3.one;
			obj.name = string.Format ("Star_R_{0:D3}", i);

			Image bg = obj.GetComponentInChildren<Image> ();

			if ( bg != null )
			{
				if ( (i % 2) == aniIdx )
				{
					bg.sprite = stars [i % 2];
				}
				else
				{
					bg.sprite = stars [i % 2];
				}

				starRight.Add ( bg );
			}
		}

	}

	void Update ()
	{
		for (int i = 0; i < MAX_STAR_CNT; i++)
		{
			GameObject obj = starLeft [i].gameObject;

			if ((largeStarIdx - 1) == i || (largeStarIdx + 1) == i)
				obj.gameObject.transform.localScale = Vector3.one * 1.2f;
			else if (largeStarIdx == i)
				obj.gameObject.transform.localScale = Vector3.one * 1.5f;
			else
				obj.gameObject.transform.localScale = Vector3.one;

			obj = starRight [i].gameObject;

			// The right column's centre is 13 minus largeStarIdx. At step 0 the top star on the
			// left and the bottom star on the right are largest.
			if ((MAX_STAR_CNT-(largeStarIdx + 1) - 1) == i || (MAX_STAR_CNT-(largeStarIdx + 1) + 1) == i)
				obj.gameObject.transform.localScale = Vector3.one * 1.2f;
			else if ((MAX_STAR_CNT-(largeStarIdx + 1)) == i)
				obj.gameObject.transform.localScale = Vector3.one * 1.5f;
			else
				obj.gameObject.transform.localScale = Vector3.one;
		}

		// Scales are set every frame, but the pulse advances only after the delay runs out: 0.1 s
		// at first, then 0.04 s per step.
		if (delayTime > 0f)
		{
			delayTime -= Time.deltaTime;
			return;
		}

		largeStarIdx++;

		// The index runs from 0 to 14 before wrapping. Step 14 has no star at 1.5, only left star
		// 13 and right star 0 at 1.2.
		if (largeStarIdx > MAX_STAR_CNT) 
		{
			largeStarIdx = 0;
		}

		delayTime = 0.04f;
	}

	public bool IsShow
	{
		set {
			objContainer.SetActive (value);
		}
	}

}
