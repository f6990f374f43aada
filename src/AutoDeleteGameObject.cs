using UnityEngine;

public class AutoDeleteGameObject : MonoBehaviour
{
	int AutoDeleteFrame = 0;

	int Frame = 0;
	
	// Frame指定して削除
	public void setDeleteFrame(int _frame)
	{
		AutoDeleteFrame = _frame;
	}
	
	// Use this for initialization
	void Start()
	{
		Frame = 0;
	}
	
	// Update is called once per frame
	void Update()
	{
		Frame ++;
		// With the default 0 the object is removed on its first Update; a value of n keeps it
		// alive for n frames.
		if( AutoDeleteFrame < Frame )
		{
			Destroy(gameObject.transform.gameObject);
		}
	}
}
