/*
 * Switches on the indicator toggle at a given page index and ignores indexes outside the list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PageControl : MonoBehaviour {

	public List<Toggle> indicators = new List<Toggle>();

	void Awake () {
	}
	public void SetCurrentPage(int index) {
		if (index >= 0 && index <= indicators.Count-1)
			indicators[index].isOn = true;
	}
}
