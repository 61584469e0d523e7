/*
 * Tints an Image to follow a Slider by interpolating across an ordered list of colors. Start
 * requires a Slider on the same GameObject, subscribes to it, and applies the initial value.
 */
using UnityEngine;
using UnityEngine.UI;


namespace uTools
{
	/// <summary>
	/// Slider Colors
	/// </summary>
	public class SliderColors : MonoBehaviour {
		
		public Image target; // 색이 변경될 타겟
		
		// 색 정보들
		public Color[] colors = {
			Color.red,
			Color.yellow,
			Color.green
		};
		
		private Slider mSlider;
		
		void Start() {
			mSlider = GetComponent<Slider>();
			if(mSlider == null) {
				Debug.LogError(" 'uSliderColors' can't find 'Slider'.");
				return;
			}
			
			if(target == null) {
				// GetComponentInChildren also checks the slider's own GameObject.
				target = mSlider.GetComponentInChildren<Image>();
			}
			mSlider.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<float>(OnValueChanged));
			OnValueChanged(mSlider.value);
		}
		
		public void OnValueChanged(float value) {
			// This assumes a value from 0 to 1. With three colors, 0.75 gives 1.5, a half blend of
			// yellow and green.
			float convert = value * (colors.Length - 1);
			int idx1 = Mathf.FloorToInt(convert);
			
			Color c = colors[0];
			if(idx1 + 1 < colors.Length) {
				c = Color.Lerp(colors[idx1], colors[idx1+1], convert - idx1);
			} else if(idx1 < colors.Length) {
				c = colors[idx1];
			}
			target.color = c;
		}
	}
}
