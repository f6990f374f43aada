/*
 * Drives a toggle-style button: setting active shows one of two icon objects and, unless
 * IsAlwaysCollider is set, enables the collider only while active, and text reads and writes the
 * label.
 */
using UnityEngine;

public class ButtonTriggerController : MonoBehaviour
{
    public GameObject OnIcon;
    public GameObject OffIcon;
    public UILabel   UiLblText;
    public bool      IsAlwaysCollider;
    
    private bool IsActive = false;
    public string text
    {
        get { return UiLblText.text; }
        set { UiLblText.text = value; }
    }

    public bool active
    {
        get { return IsActive; }
        set
        {
            IsActive = value;
            OnIcon.SetActive(IsActive);
            OffIcon.SetActive(!IsActive);
            
            if (!IsAlwaysCollider) collider.enabled = IsActive;
        }
    }
}
