/*
 * A GameController subclass that only passes Start and Update to its base.
 */
using UnityEngine;

public class BattleModeController : GameController
{
	protected override void Start()
	{
		base.Start ();
	}

	protected override void Update()
	{
		base.Update ();
	}
}
