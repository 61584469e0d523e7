/*
 * A UI Graphic that emits no vertices, so it renders nothing yet remains a Graphic.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransparentSprite : Graphic {

	protected override void OnPopulateMesh (VertexHelper vh)
	{
		vh.Clear ();
	}
}
