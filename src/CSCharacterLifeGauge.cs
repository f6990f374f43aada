using UnityEngine;

/// <summary>
/// キャラクター用のライフゲージ制御スクリプト.
/// </summary>
public class CSCharacterLifeGauge : MonoBehaviour {
	/// <summary>
	/// HPゲージ全ての親ゲームオブジェクトの参照.
	/// </summary>
	public GameObject GaugeObjectRoot;

	/// <summary>
	/// 緑色のゲージの親ゲームオブジェクトの参照.
	/// </summary>
	public GameObject GaugeRootGreen;

	/// <summary>
	/// 緑色のゲージゲームオブジェクトの参照.
	/// </summary>
	public GameObject GaugeGreen;
	
	/// <summary>
	/// 紫色のゲージの親ゲームオブジェクトの参照.
	/// </summary>
	public GameObject GaugeRootPurple;
	
	/// <summary>
	/// 紫色のゲージゲームオブジェクトの参照.
	/// </summary>
	public GameObject GaugePurple;
	
	/// <summary>
	/// ゲージの色.
	/// </summary>
	HPGaugeType Type;

	/// <summary>
	/// 最大HP.
	/// </summary>
	int MaxNum;

	/// <summary>
	/// 現在のHP.
	/// </summary>
	int NowNum;
	
	/// <summary>
	/// NotShow hides the whole gauge; Green and Purple show only their own bar.
	/// </summary>
	public void setGaugeColorType(HPGaugeType _type){
		Type = _type;
		if(_type == HPGaugeType.NotShow){
			GaugeObjectRoot.SetActive(false);
		}
		if(_type == HPGaugeType.Green){
			GaugeObjectRoot.SetActive(true);
			GaugeRootGreen.SetActive(true);
			GaugeGreen.SetActive(true);
			GaugeRootPurple.SetActive(false);
			GaugePurple.SetActive(false);
		}
		if(_type == HPGaugeType.Purple){
			GaugeObjectRoot.SetActive(true);
			GaugeRootGreen.SetActive(false);
			GaugeGreen.SetActive(false);
			GaugeRootPurple.SetActive(true);
			GaugePurple.SetActive(true);
		}
	}

	/// <summary>
	/// The bar is scaled along x by the HP ratio, e.g. 30 of 120 gives 0.25. A max of 0 gives an
	/// infinite or NaN scale.
	/// </summary>
	public void UpdateGauge(int _maxLife, int _nowLife){
		if(Type == HPGaugeType.NotShow)return;
		GameObject targetGauge = null;
		if(Type == HPGaugeType.Green){
			targetGauge = GaugeGreen;
		}
		if(Type == HPGaugeType.Purple){
			targetGauge = GaugePurple;
		}
		Vector3 _scale = targetGauge.transform.localScale;
		_scale.x = (float)_nowLife / (float)_maxLife;
		targetGauge.transform.localScale = _scale;
	}
}
