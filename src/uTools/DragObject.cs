/*
 * Lets a UI element be dragged by adding each pointer delta to its RectTransform's local position.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace uTools {
	/// <summary>
	/// Drag Object
	/// </summary>
	public class DragObject : MonoBehaviour, IDragHandler {
		
		public RectTransform target;
		
		RectTransform cacheTarget {
			get { 
				// The fallback to this object's RectTransform is stored in target, so the lookup
				// runs only once.
				if(target == null) target = GetComponent<RectTransform>();
				
				return target;
			}
		}
		
		public void OnDrag(PointerEventData eventData) {
			var tt = cacheTarget;
			tt.localPosition = tt.localPosition + new Vector3(eventData.delta.x, eventData.delta.y, 0);
		}
	}
}
