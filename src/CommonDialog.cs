/*
 * Builds a dialog at runtime by instantiating the "Prefabs/CommonDialog" resource, recording its
 * children under "common/" by name and leaving it hidden until OpenAnimation. Callers either
 * register callbacks with SetButtonActive, which Update fires by comparing Clicker.Get() with the
 * decide button (passing true) and the cancel button (passing false), or test a clicked object
 * with IsDecideClick and IsCancelClick. Extra objects added by callers are parented to the dialog
 * and kept in a separate map. A backdrop set by SetBlack is shown and hidden with the open and
 * close animations.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;using Random = UnityEngine.Random;

//ダイアログシステム
// 表示開始 CommonDialog.Create(表示したい文字列)
// cb(返り値は、決定=true、キャンセル=false)で帰りたい　
// クリック取りたい場合→CommonDialog.SetButtonActive(BUTTON_DECIDE_ON,true)
//より詳細な設定したい場合　名前を用いて　CommonDialog.SetItemPos, Active(名前)やCommonDialog.AddCustomizationItem()

public class CommonDialog : MonoBehaviour
{
    /// <summary>
    /// Child names looked up under "common/" in the prefab; the button constants can be used before
    /// their declarations because const values are fixed at compile time.
    /// </summary>
    private static readonly string[] GOBJ_NAME_TBL = new string[] { BUTTON_CANCEL, BUTTON_DECIDE_ON , "text", "BrownFrame", "GrayFrame", BUTTON_MESSAGE };

    public const string BUTTON_CANCEL = "cancelButton";
    public const string BUTTON_DECIDE_ON = "Decide_Button_ON";
    public const string BUTTON_MESSAGE = "messageButton";

    public static CommonDialog Create(bool _is_gray_frame = false)
    {
        return Create(null, "Empty",_is_gray_frame);
    }

    public static CommonDialog Create(string _text, bool _is_gray_frame = false)
    {
        return Create(null, _text, _is_gray_frame);
    }

    public static CommonDialog Create(GameObject _parent, string _text, bool _is_gray_frame = false )
    {
        GameObject go = new GameObject("CommonDialog", typeof(CommonDialog));
        CommonDialog cdlg = go.GetComponent<CommonDialog>();
        // The maps are created here rather than at declaration, so instances built outside this
        // factory have none.
        cdlg.mClickMap = new Dictionary<string, Action<bool>>();
        
        cdlg.mGobjMap = new Dictionary<string, GameObject>();
        cdlg.mOptionalGobjMap = new Dictionary<string, GameObject>();
		GameObject prefab = Resources.Load ("Prefabs/CommonDialog") as GameObject;

		if (prefab != null) {
			cdlg.mBase = Instantiate (prefab) as GameObject;
			if (_parent != null) {
				cdlg.mBase.transform.parent = _parent.transform;
			}
			cdlg.mBase.transform.SetLocalPositionZ (40);
			cdlg.mText = cdlg.mBase.transform.Find ("common/text").GetComponent<TextMesh> ();
			cdlg.mText.text = _text;

			// Exactly one frame stays active: BrownFrame is hidden for the gray style and
			// GrayFrame otherwise; the message button always starts hidden.
			for (int i = 0; i < GOBJ_NAME_TBL.Length; ++i) {
				GameObject work_gobj = cdlg.mBase.transform.Find ("common/" + GOBJ_NAME_TBL [i]).gameObject;
				cdlg.mGobjMap [GOBJ_NAME_TBL [i]] = work_gobj;

				if (GOBJ_NAME_TBL[i] == BUTTON_MESSAGE )
				{
					work_gobj.SetActive(false);
				}

				if (GOBJ_NAME_TBL[i] == "BrownFrame" )
				{
					cdlg.mBrownFrame = work_gobj;
					if (_is_gray_frame )
					{
						work_gobj.SetActive(false);
					}
				}
				if (GOBJ_NAME_TBL[i] == "GrayFrame" )
				{
					cdlg.mGrayFrame = work_gobj;
					if (!_is_gray_frame)
					{
						work_gobj.SetActive(false);
					}
				}
			}
            Debug.Log(">>>Success Create【CommonDialog】setText:"+_text);
		} else {
			Debug.Log (">>>Failure Create【CommonDialog】setText:" + _text);
		}

		// The dialog starts hidden; OpenAnimation shows it.
		cdlg.mBase.SetActive (false);
        cdlg.mStatus = 0;
        cdlg.mBlack = null;
        return cdlg;
    }

    GameObject mBase;
    TextMesh mText;
    Dictionary<string, GameObject> mGobjMap ;
    Dictionary<string, GameObject> mOptionalGobjMap ;
    Dictionary<string, Action<bool>> mClickMap ;
    bool mOpenFlag;
    int mStatus;
    public bool GetOpenFlag()
    {
        return mOpenFlag;
    }

    GameObject mBrownFrame;
    GameObject mGrayFrame;


    public void SetFrame(bool _is_gray_frame)
    {
        mGrayFrame.SetActive(_is_gray_frame);
        mBrownFrame.SetActive(!_is_gray_frame);
    }

    /// <summary>
    /// _size is an int passed on as the float characterSize.
    /// </summary>
    public void SetTextSetting(string _text, int _size, TextAnchor _anchorPos, TextAlignment _alignment)
    {
        SetDetailText(_text);
        SetDetailFontSize(_size);
        SetDetailAnchor(_anchorPos);
        SetDetailAlignment(_alignment);
    }

    public void SetDetailText(string _text)
    {
        mText.text = _text;
    }

	public void SetDetailText_Animation(string _text)
	{
		// The dialog is shown and its zoom-in started before the text is replaced.
		OpenAnimation ();
		mText.text = _text;
	}
    public void SetDetailFontSize(float _size)
    {
        mText.characterSize = _size;
    }

    public void SetDetailAnchor(TextAnchor _anchorPos)
    {
        mText.anchor = _anchorPos;
    }

    public void SetDetailAlignment(TextAlignment _alignment)
    {
        mText.alignment = _alignment;
    }

    public void SetDecideButtonText(string txt)
    {
        var btn = mGobjMap[BUTTON_DECIDE_ON];
		GameObject btx = btn.transform.Find("ButtonText").gameObject;
        var tex = btx.GetComponent<TextMesh>();
        tex.text = txt;
    }

	//ベース取得
	public GameObject GetBase()
	{
		return mBase;
	}

    GameObject mBlack;
    public void OpenAnimation()
    {
        //開いている
        mOpenFlag = true;
        mBase.SetActive(true);
        if (mBlack != null)
        {
            mBlack.SetActive(true);
        }
        mBase.animation.Play("Window_zoom_in");
    }

    public void CloseAnimation()
    {
        StartCoroutine(_CloseAnimation());
    }
    IEnumerator _CloseAnimation()
    {
        mOpenFlag = false;
        if (mBlack != null)
        {
            mBlack.SetActive(false);
        }

        mBase.animation.Play("Window_zoom_out");
		yield return new WaitForSeconds(0.5f);
		mBase.SetActive (false);

    }
    //cb代わりのチェック

    // 決定か
    public bool IsDecideClick(GameObject clk)
    {
        if (clk == mGobjMap[BUTTON_DECIDE_ON])
        {
            return true;
        }
        return false;
    }

    //キャンセルか
    public bool IsCancelClick(GameObject clk)
    {
        if (clk == mGobjMap[BUTTON_CANCEL])
        {
            return true;
        }
        return false;
    }


	public void SetStatus(int _status = 0)
	{
		mStatus = _status;
	}

	public int GetStatus()
	{
		return mStatus;
	}

    //位置調整
    public void SetAdjustZByGameObject(GameObject gobj)
    {
        // Places the dialog 5 units further along z than the given object.
        mBase.transform.SetPositionZ(gobj.transform.position.z + 5);
    }

	//黒塗消去
	public void SetBlack(GameObject _bk_object) 
	{
		// The dialog moves 5 units beyond the backdrop in z, and any previous backdrop object is
		// destroyed before the new one is taken over.
		mBase.transform.SetPositionZ (_bk_object.transform.position.z + 5);
		if (mBlack != null) 
		{
			Destroy (mBlack);
		}
		mBlack = _bk_object;
	}

    public void SetButtonActive(string _name,bool _activeSelf,Action<bool> cb = null)
    {
        // _name must be one of the GOBJ_NAME_TBL names, since the indexer throws on unknown keys;
        // a null cb makes Update ignore clicks on that button.
        var gobj = mGobjMap[_name];
        if (gobj != null)
        {
            mClickMap[_name] = cb;
            gobj.SetActive(_activeSelf);
        }
    }


    public void AddCustomizationItem(string _addName,GameObject _object, Vector3 _pos ,bool _activeSelf)
    {
        AddDetailItem(_addName, _object);
        SetItemPos(_addName, _pos);
        SetItemActive(_addName, _activeSelf);
    }

    public void AddDetailItem(string _addName, GameObject _addobject)
    {
        // Parenting to mBase makes the item show and hide with the dialog; reusing a name
        // overwrites the map entry but leaves the earlier object in place.
        _addobject.transform.parent = mBase.transform;
        mOptionalGobjMap[_addName] = _addobject;
    }

    public void SetItemPos(string _name,Vector3 _pos)
    {
        // SetItemPos and SetItemActive accept only names added through AddDetailItem.
        var gobj = mOptionalGobjMap[_name];
        gobj.transform.localPosition = _pos ;
    }

    public void SetItemActive(string _name, bool _activeSelf)
    {
        var gobj = mOptionalGobjMap[_name];
        gobj.SetActive(_activeSelf);
    }

    void Update()
    {
        GameObject obj = Clicker.Get();

        // 決定ボタン
        var button = BUTTON_DECIDE_ON;
        // Both button names are read with the dictionary indexer, so each needs an entry from
        // SetButtonActive, possibly null, before the first Update or the lookup throws
        // KeyNotFoundException.
        if (obj == mGobjMap[button] && mClickMap[button] != null)
        {
            mClickMap[button](true); 
        }

        // キャンセルホタン
        button = BUTTON_CANCEL;
        if (obj == mGobjMap[button] && mClickMap[button] != null)
        {
            mClickMap[button](false); 
        }
    }



}
