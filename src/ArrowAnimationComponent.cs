/*
 * Makes an arrow object bob along its pointing direction. SetMoveObject rotates the object to the
 * angle for one of eight direction codes and records its local position; each later Update offsets
 * that position by a sine of a frame counter. While MoveVec is -1, Update does nothing.
 */
using UnityEngine;

public class ArrowAnimationComponent : MonoBehaviour{
	public static int VECTOR_UP			= 0;
	public static int VECTOR_DOWN			= 1;
	public static int VECTOR_RIGHT			= 2;
	public static int VECTOR_LEFT			= 3;
	public static int VECTOR_RIGHT_UP		= 4;
	public static int VECTOR_LEFT_DOWN		= 5;
	public static int VECTOR_RIGHT_DOWN	= 6;
	public static int VECTOR_LEFT_UP		= 7;

	/// <summary>
	/// Z rotation in degrees for each direction code; a code outside 0 to 7 makes SetMoveObject
	/// throw IndexOutOfRangeException.
	/// </summary>
	private static int[] vecRotate = new int[]{
		-45,
		135,
		 45,
		225,

		 0,
		180,
		 90,
		270
	};

	GameObject MoveObject;
	Transform DefTransform;
	Vector3 DefPosition;
	int MoveVec = -1;

	float AnimationRange;
	float AnimationSpeed;

	int AnimationCount = 0;

	// Use this for initialization
	void Start(){}

	// Update is called once per frame
	void Update(){
		if( MoveVec == -1 ) return;

		if( MoveObject && MoveVec != -1){
			// Integer division pairs the codes: 0 and 1 move on Y, 2 and 3 on X, 4 and 5 on both
			// axes with X mirrored, 6 and 7 on both in step.
			switch( (int)( MoveVec / 2 ) )
			{
			case 0:
				// With speed 2 and range 4, one swing cycle takes about 12.6 frames and the offset
				// stays within ±0.25; neither value may be zero.
				ExtensionTransform.SetLocalPositionY( MoveObject.transform ,DefPosition.y + Mathf.Sin( AnimationCount / AnimationSpeed ) / AnimationRange );
				break;
			case 1:
				ExtensionTransform.SetLocalPositionX( MoveObject.transform ,DefPosition.x + Mathf.Sin( AnimationCount / AnimationSpeed ) / AnimationRange );
				break;
			case 2:
				ExtensionTransform.SetLocalPositionX( MoveObject.transform ,DefPosition.x - Mathf.Sin( AnimationCount / AnimationSpeed ) / AnimationRange );
				ExtensionTransform.SetLocalPositionY( MoveObject.transform ,DefPosition.y + Mathf.Sin( AnimationCount / AnimationSpeed ) / AnimationRange );
				break;
			case 3:
				ExtensionTransform.SetLocalPositionX( MoveObject.transform ,DefPosition.x + Mathf.Sin( AnimationCount / AnimationSpeed ) / AnimationRange );
				ExtensionTransform.SetLocalPositionY( MoveObject.transform ,DefPosition.y + Mathf.Sin( AnimationCount / AnimationSpeed ) / AnimationRange );
				break;
			}

			AnimationCount++;
		}
	}

	public void SetMoveObject(GameObject obj,int vec)
	{
		MoveObject = obj;
		MoveObject.transform.rotation = Quaternion.Euler(0 , 0 , vecRotate[vec] );
		MoveVec = vec;
		// The start position is copied, so Update swings the object around where it was set.
		DefTransform = MoveObject.transform;
		DefPosition = MoveObject.transform.localPosition;
		AnimationRange = 1f;
		AnimationSpeed = 1f;
		AnimationCount = 0;
	}

	public void SetMoveObject(GameObject obj,int vec,float speed,float range)
	{
		MoveObject = obj;
		MoveObject.transform.rotation = Quaternion.Euler(0 , 0 , vecRotate[vec] );
		MoveVec = vec;
		DefTransform = MoveObject.transform;
		DefPosition = MoveObject.transform.localPosition;
		AnimationRange = range;
		AnimationSpeed = speed;
		AnimationCount = 0;
	}
}
