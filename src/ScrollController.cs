/*
 * Drags its object with the left mouse button within rectangular limits and lets it glide after
 * release. Each held frame moves the object by 0.4 times the pointer's movement since the last
 * frame, with x opposite to the pointer and y with it, then clamps to the limits. On release the
 * last frame's delta becomes inertia that decays by 0.6 each frame. Input is ignored while
 * inactive or while BlackOut or BlackOut2 is active, and ScrollXto, ScrollYto, ScrollX and ScrollY
 * set and read the clamped position.
 */
using UnityEngine;

public class ScrollController : MonoBehaviour
{
	public float Limit_x_min = 0;
	public float Limit_x_max = 0;
	public float Limit_y_min = 0;
	public float Limit_y_max = 0;
	public bool Invalid_x = false;
	public bool Invalid_y = false;
	public bool Invalid_all = false;
	public bool isMoved = false;		//画面がスライド操作されたときに立つ
	public GameObject BlackOut = null;	//暗転ブラックアウトがかかっているかどうか
	public GameObject BlackOut2 = null;	
	public GameObject BlackOut3 = null;	
	private float StartPosX = 0;
	private float StartPosY = 0;
	private float inertia_x = 0;
	private float inertia_y = 0;
	/// <summary>
	/// Once set on release, the inertia is applied every frame; the 0.6 decay shrinks each step
	/// toward zero.
	/// </summary>
	private bool isInertia = false;
	private float back_x = 0;
	private float back_y = 0;

	private bool isTouch = false;
	private bool isActive = true;

	void Start(){
		back_x = transform.position.x;
		back_y = transform.position.y;
	}
  
    //マウス操作(プロトタイプ用)
	void Update() {

		if( !isActive )
		{
			return;		
		}


		if (BlackOut != null && BlackOut.activeSelf)
		{
			// Clearing isTouch makes a release during blackout be ignored, so no inertia starts
			// from a stale start position.
			isTouch = false;
			return;
		}
		if (BlackOut2 != null && BlackOut2.activeSelf)
		{
			isTouch = false;
			return;
		}


		if( Input.GetMouseButtonDown(0)){
			isTouch = true;
			isMoved = false;
			StartPosX = Input.mousePosition.x;
			StartPosY = Input.mousePosition.y;
		}else if(Input.GetMouseButton(0)){
	
			// A 10-pixel pointer move to the right shifts x left by 4 units, and a 10-pixel move
			// up raises y by 4.
			float DeltaX = (Input.mousePosition.x - StartPosX) * 0.4f;
			float DeltaY = (Input.mousePosition.y - StartPosY) * 0.4f;
			

			if(!Invalid_x && !Invalid_all){
				back_x = transform.position.x;
				transform.SetPositionX(transform.position.x - DeltaX);
				if (transform.position.x < Limit_x_min) {
					transform.SetPositionX(Limit_x_min);
				}
		        if (transform.position.x > Limit_x_max) {
		            transform.SetPositionX(Limit_x_max);
				}

				// isMoved becomes true only when the integer part of x changes, so sub-unit
				// movement does not count as a slide.
				if ((int)back_x != (int)transform.position.x) {
					isMoved = true;
				}
			}
			if(!Invalid_y && !Invalid_all){
				back_y = transform.position.y;
				transform.SetPositionY(transform.position.y + DeltaY );
		        if (transform.position.y < Limit_y_min) {
		            transform.SetPositionY(Limit_y_min);
				}
		        if (transform.position.y > Limit_y_max) {
		            transform.SetPositionY(Limit_y_max);
				}
				if ((int)back_y != (int)transform.position.y) {
					isMoved = true;
				}
			}
			// Resetting the start point every frame makes each delta the movement since the
			// previous frame, not since the press.
			StartPosX = Input.mousePosition.x;
			StartPosY = Input.mousePosition.y;

		}else if (Input.GetMouseButtonUp(0)){
			// Ignores releases whose press was not seen here, such as one that began during a
			// blackout.
			if (!isTouch) {
				return;
			}

			isTouch = false;
			isInertia = true;
			// The last held frame's movement becomes the starting inertia; e.g. a final 20-pixel
			// step gives 8, then 4.8, then 2.88.
			inertia_x = (Input.mousePosition.x - StartPosX) * 0.4f;
			inertia_y = (Input.mousePosition.y - StartPosY) * 0.4f;
			
		}

		if(isInertia){
			if(!Invalid_x && !Invalid_all)
			{
				transform.SetPositionX(transform.position.x - inertia_x);
				// The decay comes after the move, so the first glide frame uses the full release
				// delta.
				inertia_x *= 0.6f;
				if (transform.position.x < Limit_x_min) {
					transform.SetPositionX(Limit_x_min);
				}
		        if (transform.position.x > Limit_x_max) {
		            transform.SetPositionX(Limit_x_max);
		        }
			}
			if(!Invalid_y && !Invalid_all)
			{
				transform.SetPositionY(transform.position.y + inertia_y );
				inertia_y *= 0.6f;
				if (transform.position.y < Limit_y_min) {
					transform.SetPositionY(Limit_y_min);
				}
		        if (transform.position.y > Limit_y_max) {
		            transform.SetPositionY(Limit_y_max);
		        }
			}
		}
	}


	//xx座標までスクロールする。
	public void ScrollXto(float xx){
		// Clamps after moving, so a target outside the limits lands on the nearest limit.
		transform.SetPositionX(xx);
		if(transform.position.x <Limit_x_min){
			transform.SetPositionX(Limit_x_min);
		}
		if (transform.position.x > Limit_x_max) {
			transform.SetPositionX(Limit_x_max);
		}
	}

	//yy座標までスクロールする
	public void ScrollYto(float yy){
		transform.SetPositionY(yy);
		if(transform.position.y < Limit_y_min){
			transform.SetPositionY(Limit_y_min);
		}
		if (transform.position.y > Limit_y_max) {
			transform.SetPositionY(Limit_y_max);
		}
	}

	//現在のスクリーンポジションのX座標を返す
	public float ScrollX(){
		return transform.position.x;
	}

	//現在のスクリーンポジションのY座標を返す
	public float ScrollY(){
		return transform.position.y;
	}

	//マップのスクロールの有効無効
	public void Active(bool flag){
		// While false, Update returns at once, so dragging and inertia both pause and the position
		// is kept.
		isActive = flag;
	}
}
