using UnityEngine;
using System.Collections;
using System.Collections.Generic;			// List<>
#if UNITY_IOS
using UnityEngine.iOS;
#endif

using NoahUnity;

public class NoahHandler : MonoBehaviour, NoahHandlerInterface {

private const int RETRY_MAX = 3;

	private static GameObject Instance; 
	private static int RetryCnt;
	public static bool IsOn;
	public static bool IsGuidChecked;
	private static bool IsEnabled = true;


public static  GameObject GetInstance(){
    if( Instance != null ) return Instance;

    Instance = new GameObject( "Noah" );
    Instance.AddComponent<NoahHandler>();
    DontDestroyOnLoad( Instance );
    return Instance;
}


public void DebugLogPost( string log )
{
	if ( !Const.IsDebugBuild() )
		return;
	
	APIConnecter api;
	
	api = APIConnecter.Create( Const.HOUND_API_VARIOUS_LOG );
	api.AddField( "login_id", "0" );
	api.AddField( "message", log );
	StartCoroutine( api.connect( null ) );
}

public static void ClearNoah()
{
	IsOn = false;
	IsGuidChecked = false;
	RetryCnt = 0;
}

public static void SetEnable( bool flg )
{
	IsEnabled = flg;
}

public static void ConnectNoah()
{
	if ( !IsEnabled )
		return;
	Debug.Log("Noah connect Start !!!" );
	ClearNoah();
	Noah.Instance.Connect( Const.NOAH_CONSUMER_KEY , Const.NOAH_SECRET_KEY , Const.NOAH_ACTION_ID );
}

public static bool IsNoahReady()
{
	return ( (IsOn == true && IsGuidChecked == true) );
}

public static void ShowNoahView()
{
	if ( IsOn == false )
		return;
	Noah.Instance.SetBannerEffect( Noah.BannerEffect.NO_EFFECT );
	Vector2 banner_size = Noah.Instance.GetBannerSize( Noah.BannerSize.SIZE_320_50 );
	Noah.Instance.ShowBannerView( Noah.BannerSize.SIZE_320_50 , Screen.width - banner_size.x , Screen.height - banner_size.y );
	
	if ( Noah.Instance.GetRewardNum() > 0 )
	{
		Noah.Instance.SetRewardEffect( Noah.RewardEffect.NO_EFFECT );
		Vector2 reward_size = Noah.Instance.GetRewardSize();
		Noah.Instance.ShowRewardView( 0.0f , Screen.height - reward_size.y );
	}
}

public static void CloseNoahView()
{
	Noah.Instance.CloseBanner();
	Noah.Instance.CloseOffer();
	Noah.Instance.CloseShop();
}

public void Start()
{
}

public void OnApplicationPause( bool flag )
{
	if ( flag ) {
		IsOn = false;
		Noah.Instance.CloseBanner();
		Noah.Instance.Suspend();
	}
	else {
		if ( !IsEnabled )
				return;
		RetryCnt = 0;
		Noah.Instance.Resume();
		Noah.Instance.Connect( Const.NOAH_CONSUMER_KEY , Const.NOAH_SECRET_KEY , Const.NOAH_ACTION_ID );
	}
}

public void OnDestroy()
{
	Noah.Instance.Suspend();
	Noah.Instance.Close();
}

public void On15minutes()
{

}

public void OnCommit( string arg )
{
	Hashtable dict = NewJSON.JsonDecode(arg) as Hashtable;
	if ( dict == null ) return;

	string result = dict["result"].ToString();
	string action_id = dict["action_id"].ToString();
	
	switch( Noah.ConvertResultState( int.Parse( result ) ) )
	{
	case Noah.ResultState.CANCEL:
		break;
	case Noah.ResultState.FAILED:
		break;
	case Noah.ResultState.OK:
		break;
	case Noah.ResultState.UNCONNECTED:
		break;
	}
}

public void OnConnect( string arg )
{
	Hashtable dict = NewJSON.JsonDecode(arg) as Hashtable;
	if ( dict == null ) return;

	string result = dict["result"].ToString();
	switch( Noah.ConvertResultState( int.Parse( result ) ) )
	{
	case Noah.ResultState.CANCEL:
		Debug.Log("Noah connect Unconnected" );
		IsOn = false;
		break;
	case Noah.ResultState.FAILED:
		Debug.Log("Noah connect Failure" );
		IsOn = false;
		break;
	case Noah.ResultState.OK:
		Debug.Log("Noah connect OK" );
		IsOn = true;
		break;
	}
	if ( IsOn == true )
	{
		Noah.Instance.SetGUID( "" + Player.HspMemberId );
	}
	else
	{
		if ( RetryCnt < RETRY_MAX ) {
			RetryCnt++;
			Noah.Instance.Connect( Const.NOAH_CONSUMER_KEY , Const.NOAH_SECRET_KEY , Const.NOAH_ACTION_ID );
			Debug.Log("Noah connect Retry : " + RetryCnt + " !!!!!" );
		}
	}
}

public void OnDelete( string arg )
{
	Hashtable dict = NewJSON.JsonDecode(arg) as Hashtable;
	if ( dict == null ) return;

	string result = dict["result"].ToString();
	switch( Noah.ConvertResultState( int.Parse( result ) ) )
	{
	case Noah.ResultState.CANCEL:
		break;
	case Noah.ResultState.FAILED:
		break;
	case Noah.ResultState.OK:
		break;
	}
}

public void OnGetPoint( string arg )
{
	Hashtable dict = NewJSON.JsonDecode(arg) as Hashtable;
	if ( dict == null ) return;

	string result = dict["result"].ToString();
	string point = dict["point"].ToString();
	switch( Noah.ConvertResultState( int.Parse( result ) ) )
	{
	case Noah.ResultState.CANCEL:
		break;
	case Noah.ResultState.FAILED:
		break;
	case Noah.ResultState.OK:
		break;
	}
}

public void OnGUID( string arg )
{
	Hashtable dict = NewJSON.JsonDecode(arg) as Hashtable;
	if ( dict == null ) return;

	IsGuidChecked = true;
	string result = dict["result"].ToString();
	switch( Noah.ConvertResultState( int.Parse( result ) ) )
	{
	case Noah.ResultState.CANCEL:
		Debug.Log("Noah OnGUID connect Unconnected" );
		break;
	case Noah.ResultState.FAILED:
		Debug.Log("Noah OnGUID connect Failure" );
		break;
	case Noah.ResultState.OK:
		Debug.Log("Noah OnGUID connect OK" );
		break;
	}
}

public void OnPurchased( string arg )
{
	Hashtable dict = NewJSON.JsonDecode(arg) as Hashtable;
	if ( dict == null ) return;

	string result = dict["result"].ToString();
	string goods_count = dict["goods_count"].ToString();
	switch( Noah.ConvertResultState( int.Parse( result ) ) )
	{
	case Noah.ResultState.CANCEL:
		break;
	case Noah.ResultState.FAILED:
		break;
	case Noah.ResultState.OK:
		break;
	}
}

public void OnUsedPoint( string arg )
{
	Hashtable dict = NewJSON.JsonDecode(arg) as Hashtable;
	if ( dict == null ) return;

	string result = dict["result"].ToString();
	string point = dict["point"].ToString();
	switch( Noah.ConvertResultState( int.Parse( result ) ) )
	{
	case Noah.ResultState.CANCEL:
		break;
	case Noah.ResultState.FAILED:
		break;
	case Noah.ResultState.NG:
		break;
	case Noah.ResultState.NOT_YET:
		break;
	case Noah.ResultState.OK:
		break;
	}
}

// バナーが表示されました。
public void OnBannerView( string arg )
{
    Hashtable dict = NewJSON.JsonDecode(arg) as Hashtable;
    if ( dict == null ) return;

    string result = dict["result"].ToString();
    switch( Noah.ConvertResultState( int.Parse( result ) ) )
    {
    case Noah.ResultState.CANCEL:
        break;
    case Noah.ResultState.FAILED:
        break;
    case Noah.ResultState.OK:
        break;
    case Noah.ResultState.REQUESTING:
        break;
    case Noah.ResultState.REQUIRE_UPDATE:
        break;
    case Noah.ResultState.TIMEOUT:
        break;
    }
}

public void OnReview( string arg )
{
    Hashtable dict = NewJSON.JsonDecode(arg) as Hashtable;
    if ( dict == null ) return;

    string result = dict["result"].ToString();
    switch( Noah.ConvertResultState( int.Parse( result ) ) )
    {
    case Noah.ResultState.CANCEL:
        break;
    case Noah.ResultState.FAILED:
        break;
    case Noah.ResultState.OK:
        break;
    case Noah.ResultState.REQUESTING:
        break;
    case Noah.ResultState.REQUIRE_UPDATE:
        break;
    }
}

public void OnRewardView( string arg )
{
    Hashtable dict = NewJSON.JsonDecode(arg) as Hashtable;
    if ( dict == null ) return;

    string result = dict["result"].ToString();

    switch( Noah.ConvertResultState( int.Parse( result ) ) )
    {
    case Noah.ResultState.CANCEL:
        break;
    case Noah.ResultState.FAILED:
        break;
    case Noah.ResultState.OK:
        break;
    }
}

public void OnOffer( string arg )
{
    Hashtable dict = NewJSON.JsonDecode(arg) as Hashtable;
    if ( dict == null ) return;

    string result = dict["result"].ToString();
    switch( Noah.ConvertResultState( int.Parse( result ) ) )
    {
    case Noah.ResultState.OK:
        break;
    case Noah.ResultState.REQUIRE_UPDATE:
        break;
    }
}

public void OnShop( string arg )
{
    Hashtable dict = NewJSON.JsonDecode(arg) as Hashtable;
    if ( dict == null ) return;

    string result = dict["result"].ToString();
    switch( Noah.ConvertResultState( int.Parse( result ) ) )
    {
    case Noah.ResultState.OK:
        break;
    case Noah.ResultState.REQUIRE_UPDATE:
        break;
    }
}

public void NoahBannerWallViewControllerDidFnish( string arg )
{
}

public void NoahOfferViewControllerDidDisappear( string arg )
{
}



} // public class NoahHandler
