/*
 * Activates this object, turns off the first six Colliders entries, then turns on the entry
 * indexed by the enum value; DisableAll hides the whole object.
 */
using UnityEngine;

public class TutorialColliderController : MonoBehaviour {

    public GameObject[] Colliders;

    public void ColliderOn(TutorialColliderEnum enm) {
        gameObject.SetActive(true);
        for (int i = 0; i < 6; i++) {
            Colliders[i].SetActive(false);
        }
        Colliders[(int)enm].SetActive(true);
    }

    public void DisableAll() {
        gameObject.SetActive(false);
    }

}
