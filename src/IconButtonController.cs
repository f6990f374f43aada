/*
 * A ButtonController whose Awake sets the two tap animations to the item-icon tap reactions.
 */
using UnityEngine;

public class IconButtonController : ButtonController {
    void Awake() {
        TapAnimA = "Tap_reaction_item_0.375";
        TapAnimB = "Tap_reaction_item_0.375B";
    }
}
