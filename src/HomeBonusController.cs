/*
 * Shows a scrolling window of received bonus items. Setup stores the list and callbacks, sets the
 * count label and sizes the wrap content. Show and Hide run the zoom animations as coroutines.
 * OnCycleItem fills each recycled row, and rows stay hidden unless IsShowing is true, so _Show
 * wraps the content again at its end to fill them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HomeBonusController : MonoBehaviour
{
	[SerializeField] UIScrollView UiScrCtl;
	[SerializeField] UIWrapContent UiWrpCtl;

	[SerializeField] UILabel TxtTotalDesc;
	[SerializeField] Animation AnimWindow;

	private List<THomeBonus> BonusLst;

	private System.Action OnClickCallback;
	private System.Action OnCloseCallback;

	private bool IsShowing;

	void Awake()
	{
		UiWrpCtl.onInitializeItem = OnCycleItem;
	}

	public void OnCycleItem(GameObject gobj, int wrap_idx, int real_idx)
	{
		// Wrap indices run from 1-Count up to 0, so negating them gives list positions; with 3
		// bonuses, real_idx 0, -1 and -2 become idx 0, 1 and 2.
		int idx = -real_idx;

		if( !IsShowing || BonusLst==null || idx<0 || idx>=BonusLst.Count )
		{
			gobj.SetActive(false);
			return;
		}

		gobj.SetActive(true);
		HomeBonusItemController ctrl = gobj.GetComponent<HomeBonusItemController>();
		ctrl.Setup( BonusLst[idx] );
		return;
	}

	public void Setup( List<THomeBonus> lst, System.Action on_click=null, System.Action on_closed=null )
	{
		OnClickCallback = on_click;
		OnCloseCallback = on_closed;

		TxtTotalDesc.text = "以下のアイテム"+lst.Count+"種が届いています。";

		BonusLst = lst;
		UiWrpCtl.minIndex = 1 - lst.Count;
		UiWrpCtl.maxIndex = 0;
		UiScrCtl.MoveReset();
		UiScrCtl.cancelMove = (lst.Count<=2);
		UiWrpCtl.WrapContent(true,true);
		return;
	}

	public void Show( float delay=0 )
	{
		if( IsShowing ) return;
		IsShowing = true;
		StartCoroutine( _Show(delay) );
		return;
	}

	private IEnumerator _Show( float delay )
	{
		transform.SetLocalPosition( 0,0,0 );
		AnimWindow.Play("Window_zoom_in");

		yield return 1;
		AnimWindow.Stop();

		yield return new WaitForSeconds( delay );

		yield return AssetBundleManager.WaitRoutine();
		AnimWindow.Play("Window_zoom_in");

		yield return new WaitForSeconds( 0.1f );

		UiWrpCtl.WrapContent(true,true);
	}

	public void Hide()
	{
		if( !IsShowing ) return;
		StartCoroutine( _Hide() );
		return;
	}

	private IEnumerator _Hide()
	{
		AnimWindow.Play("Window_zoom_out");

		yield return new WaitForSeconds( 1.0f );

		// IsShowing stays true during the one-second zoom-out, so a Show call in that time is
		// ignored until the window has fully closed.
		IsShowing = false;
		gameObject.SetActive(false);

		if( OnCloseCallback != null ) OnCloseCallback();
	}

	public bool IsBonusAlive()
	{
		return (BonusLst != null && BonusLst.Count>0);
	}

	public void OnCloseButton()
	{
		if (OnClickCallback != null) OnClickCallback();
		return;
	}


}
