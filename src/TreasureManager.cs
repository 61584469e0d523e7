/*
 * Shows the assigned treasure sprite on start, or deactivates its object when no sprite was set.
 */
using UnityEngine;
using UnityEngine.UI;

public class TreasureManager : MonoBehaviour
{
    public Image imgTreasure;
    [HideInInspector] public Sprite sprite;

    void Start()
    {
        if (sprite == null) this.gameObject.SetActive(false);
        else imgTreasure.sprite = sprite;
    }
}
