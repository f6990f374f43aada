/*
 * Declares a scene class that adds nothing beyond SceneBase.
 */
using UnityEngine;

public class Invite : SceneBase {

}
