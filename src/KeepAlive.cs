/*
 * On the first GetInstance call, creates a root GameObject that survives scene loads. It
 * instantiates the music and sound-effect prefabs as its children and caches their components in
 * the static Sound and SoundSe properties. Those properties stay null until GetInstance has run
 * once. An optional frame prefab is instantiated separately and kept across scenes on its own.
 */
using UnityEngine;

public class KeepAlive {
		private static GameObject RootInstance;
		public static Sound Sound {
				get;
				set;
		}
		public static SoundSe SoundSe {
				get;
				set;
		}
		
		public static GameObject GetInstance() {
				// まだ無ければRootGameObjectをシーン間で消えないようにして作る
				if (RootInstance == null) {
						// Unity's == also treats a destroyed object as null, so a destroyed root
						// is rebuilt on the next call.
						RootInstance = new GameObject ("KeepAlive");
						GameObject.DontDestroyOnLoad (RootInstance);

						//BGM
						Object obj = Resources.Load ("Objects/Prefabs/GameSound");
						GameObject sound = GameObject.Instantiate (obj, Vector3.zero, Quaternion.identity) as GameObject;
						sound.name = "GameSound";
						ExtensionGameObject.AddChild (RootInstance, sound);
						// The component is taken from the instantiated child; later scene loads
						// keep it alive because its parent root persists.
						Sound = ExtensionGameObject.GetSafeComponent<Sound> (sound);
						
						//SE
						Object obj2 = Resources.Load ("Objects/Prefabs/GameSe");
						GameObject seObj = GameObject.Instantiate (obj2, Vector3.zero, Quaternion.identity) as GameObject;
						seObj.name = "GameSe";
						ExtensionGameObject.AddChild (RootInstance, seObj);
						SoundSe = ExtensionGameObject.GetSafeComponent<SoundSe> (seObj);
						
						//画面端の灰色エリア
						Object obj3 = Resources.Load ("Prefabs/GrayFrame");
						// The frame prefab may be absent, in which case nothing is created. It is
						// not parented to the root, so it needs its own DontDestroyOnLoad.
						if (obj3) {
								GameObject graySide = (GameObject)GameObject.Instantiate (obj3);
								GameObject.DontDestroyOnLoad (graySide);
						}
				}
				return RootInstance;
		}
}
