/*
 * Connects the scene's KPPlugin object to the in-app purchase plugin. Init finds that object,
 * quits the app if it or its controller is missing, sets the license key and initializes the
 * plugin with a KpHandlerImpl bound to this component. The handler reports outcomes by writing
 * resultConstText, which the request methods clear first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KpController : MonoBehaviour {

    public KPPluginController kp;
    public string resultConstText;

    private int B_WIDTH = 560;
    private int B_HEIGHT = 100;

    // Use this for initialization
    void Start () {

        resultConstText = String.Empty;
    }

	// Update is called once per frame
	void Update () {
	}

    // 初期化
    public void Init()
    {
        // kpコンポーネント取得
        GameObject kpObject = GameObject.Find("KPPlugin");
        if (null == kpObject)
        {
            UnityEngine.Debug.Log("---------- Cannot Find KPPlugin!!!");
            AppLifecycleComponent.Quit();
            return;
        }

        kp = kpObject.GetComponent<KPPluginController>();
        if (null == kp)
        {
            UnityEngine.Debug.Log("---------- Cannot Get KPPluginController!!!");
            AppLifecycleComponent.Quit();
            return;
        }

        KpHandlerImpl callback = new KpHandlerImpl(this);
        kp.SetAndroidLicenseKey(Zenlavan.GetCooking3());

        if (Const.IsDebugBuild()) {
            kp.DebugStartLogging();
        }

        if (Const.IsDebugBuild())
        {
            kp.Initialize(KPPlugin.KPBuildEnv.Production, "YOUR_TEST_APP_ID", KPPlugin.KPPlatformID.IOS, "2.0f", true, callback);
        }
        else
        {
            kp.Initialize(KPPlugin.KPBuildEnv.Production, "YOUR_APP_ID", KPPlugin.KPPlatformID.IOS, "2.0f", true, callback);
        }
        // Set as soon as Initialize returns, independent of any later callback.
        resultConstText = "Initialize Success";
    }

    /// <summary>
    /// Expects at least one name, because product_name[0] is read for logging before the plugin
    /// call.
    /// </summary>
    public void ProductValidation(List<string> product_name)
    {
        resultConstText = String.Empty;
        Debug.Log(product_name);
        Debug.Log(product_name[0]);
        kp.ProductValidation(product_name);
    }

    /// <summary>
    /// The two null arguments go straight to the plugin, and the result arrives through the
    /// handler's purchase callbacks.
    /// </summary>
    public void ProductPurchase(string product_name, string member_id)
    {
        resultConstText = String.Empty;
        Debug.Log("product_name:" + product_name +  "member_id:" + member_id);
        kp.ProductPurchase(product_name, member_id, null, null);
    }
}
