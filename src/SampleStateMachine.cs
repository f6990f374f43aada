/*
 * Shows how a jp.co.quaronex.common StateMachine is used. Start creates a machine and pushes three
 * states, each an update delegate with an optional message handler. Update drives the machine
 * every frame through UpdateAll. State 1 runs a coroutine on each update that waits three seconds
 * on its first loop. States 2 and 3 log their loop count and pop themselves once it passes 100.
 */
using UnityEngine;
using System.Collections;
using jp.co.quaronex.common;

//------------------------------------------------------------------------//
public class SampleStateMachine : MonoBehaviour
{
	StateMachine mStm;

	//------------------------------------------------------------------------//
	void Start()
	{
		//ステートマシンの宣言
		mStm = new jp.co.quaronex.common.StateMachine(4,		//対象のステートマシーンのID（定義していなくても可。２進数で重複なしの値であること）
												  8);	//登録可能なステートの最大数
		//ステートの登録
		mStm.PushState(0,
						new FuncStateUpdate(FuncState1Update),
						new FuncStateMessage(FuncState1Message));
		//ステートの登録
		mStm.PushState(0,
						new FuncStateUpdate(FuncState2Update),
						null);
		//ステートの登録
		mStm.PushState(0,
						new FuncStateUpdate(FuncState3Update),
						null);
	}

	//------------------------------------------------------------------------//
	void Update()
	{
		//ステートマシンの実行
		mStm.UpdateAll();
	}

	//------------------------------------------------------------------------//
	public void FuncState1Update( int idx, uint loop, object dlv )
	{
		//非同期処理の定義
		StartCoroutine(_FuncState1Update( idx, loop, dlv ));
	}

	//------------------------------------------------------------------------//
	public IEnumerator _FuncState1Update( int idx, uint loop, object dlv )
	{
		// The binding is held by a using block across the yield, so it stays in effect for the
		// whole wait and is disposed when the coroutine finishes.
		using(mStm.Bind(idx))
		{
			//ログを出力（Debugも処理負荷がありますのでorでくくりましょう）
			Debug.Log ("hoge1:"+loop);

			// Only the first update, with loop 0, waits. Later calls only log and end at once.
			if( loop == 0 )
			{
				//３秒待つ
				yield return new WaitForSeconds(3);
			}
		}
	}

	//------------------------------------------------------------------------//
	public bool FuncState1Message( int idx, jp.co.quaronex.common.Message msg )
	{
		return false;
	}

	//------------------------------------------------------------------------//
	public void FuncState2Update( int idx, uint loop, object dlv )
	{
		//ログを出力（Debugも処理負荷がありますのでorでくくりましょう）
		Debug.Log ("hoge2:"+loop);

		// Loop values up to 100 keep this state running, and from 101 on it pops itself.
		if( loop > 100 )
		{
			//呼び出し側と同じステートマシーンなので、呼び出し側のステップが返却されます
			//今回は２へ戻ります
			//ただし、２へ戻ると100。１へ戻ると３。
			//４は明示的にポップで戻らないといけない仕様です。
			mStm.PopState( idx );
		}
	}

	//------------------------------------------------------------------------//
	public void FuncState3Update( int idx, uint loop, object dlv )
	{
		//ログを出力（Debugも処理負荷がありますのでorでくくりましょう）
		Debug.Log ("hoge3:"+loop);

		if( loop > 100 )
		{
			//呼び出し側と同じステートマシーンなので、呼び出し側のステップが返却されます
			//今回は２へ戻ります
			//ただし、２へ戻ると100。１へ戻ると３。
			//４は明示的にポップで戻らないといけない仕様です。
			mStm.PopState( idx );
		}
	}
}
