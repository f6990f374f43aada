// Replaces NGUI: UICamera, the event camera (the game reads taps through Clicker; only enabled is used).
using UnityEngine;

public class UICamera : MonoBehaviour
{
}
