/*
 * Positions and textures a quest map object whose movement is bounded by a ScrollController's
 * limits. AdjustPos and EventAdjustPos turn a given point into map coordinates. AdjustPosSub then
 * lowers y by 50, clamps to the limits, and either jumps there or records a target that Update
 * eases toward each frame. SetTexture destroys the current main texture before loading a new one
 * asynchronously, and the integer overload picks a file from a fixed table.
 */
using UnityEngine;

public class QuestMapController : MonoBehaviour
{
	bool IsSmoothPos = false;
	float SmoothPosX = 0;
	float SmoothPosY = 0;
	string[] QuestMapFile = {"bg/bg_02_01_001", "bg/bg_02_02_001", "bg/bg_02_03_001", "bg/bg_02_04_001" };

	void Update()
	{
		if (IsSmoothPos)
		{
			Vector3 pos = gameObject.transform.position;
			// Each frame moves one twentieth of the remaining distance toward the target; e.g.
			// going from x=100 toward 0 gives 95, then 90.25.
			float pos_x = (pos.x*19 + SmoothPosX) / 20;
			float pos_y = (pos.y*19 + SmoothPosY) / 20;
			// dist is the squared length of this frame's step; easing stops once it falls to 2 or
			// less, after that last step is applied.
			float dist = (pos.x - pos_x)*(pos.x - pos_x)+(pos.y - pos_y)*(pos.y - pos_y);
			if (dist <= 2) IsSmoothPos = false;

			gameObject.transform.SetPositionX( pos_x );
			gameObject.transform.SetPositionY( pos_y );
		}
	}

	Vector3 AdjustPosSub(float pos_x, float pos_y, ScrollController scr, bool is_smooth)
	{
		pos_y = pos_y - 50;

		if (pos_x > scr.Limit_x_max) pos_x = scr.Limit_x_max;
		else if( pos_x < scr.Limit_x_min) pos_x = scr.Limit_x_min;
		
		if( pos_y > scr.Limit_y_max) pos_y = scr.Limit_y_max;
		else if(pos_y < scr.Limit_y_min) pos_y = scr.Limit_y_min;

		if (is_smooth)
		{
			IsSmoothPos = true;
			gameObject.transform.SetPositionZ( -100f );
			SmoothPosX = pos_x;
			SmoothPosY = pos_y;
		}
		else
		{
			IsSmoothPos = false;
			gameObject.transform.SetPosition( pos_x, pos_y, -100f );
		}
	
		return new Vector3(pos_x, pos_y, -100f);
	}

	public Vector3 AdjustPos(Vector3 pos, ScrollController scr, bool is_smooth = false)
	{
		//初期位置のポジションからみて今どこにいるのかをだす
		float x1 = scr.Limit_x_max - pos.x;
		float y1 = (scr.Limit_y_max) - pos.y;

		return AdjustPosSub(x1, y1, scr, is_smooth);
	}

	//イベントマッピング下画面プレハブの座標を受け取り、指定の位置に移動する
	public Vector3 EventAdjustPos(Vector3 pos, ScrollController scr, bool is_smooth = false)
	{
		float x1 = -pos.x;
		float y1 = -pos.y;

		return AdjustPosSub(x1, y1, scr, is_smooth);
	}
	
	//クエストマップのテクスチャを変更する
	public void SetTexture( int map_id )
	{
			//以前の情報を開放
			if (gameObject.renderer.material.mainTexture != null) {
				Destroy (gameObject.renderer.material.mainTexture);
			}

			// An id of 999 only frees the current texture and loads nothing; any other id must
			// index the four-entry table.
			if( map_id != 999 )
			{
				SetTexture( QuestMapFile[ map_id ] );
			}
	}

	//テクスチャを変更
	public void SetTexture( string map_file_name, bool use_color = false, float r = 0, float g = 0, float b = 0){
		//以前の情報を開放
		if (gameObject.renderer.material.mainTexture != null) {
			Destroy (gameObject.renderer.material.mainTexture);
		}

		// The texture is assigned inside the callback, so the material has no main texture until
		// loading finishes.
		AssetBundleManager.LoadLocalAsset( map_file_name, false, delegate (Object asset, string url) {
			gameObject.renderer.material.mainTexture = asset as Texture2D;
			if( use_color )
			{
				gameObject.renderer.material.color = new Color(r,g,b);
			}
		});
	}
}
