/*
 * Declares SaveScreenCap, taking an optional callback, with an empty body.
 */
using UnityEngine;

public class _ScreenCap : MonoBehaviour 
{
    public void SaveScreenCap(System.Action cb=null) {
    }
}
