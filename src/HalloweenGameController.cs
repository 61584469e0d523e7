/*
 * Halloween game scene controller that only defers to GameController's behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class HalloweenGameController : GameController
{
    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

}
