// Stand-in for the KP billing plug-in: initialises and validates products; every purchase answers unpaid through its failure callback.
using System.Collections.Generic;
using UnityEngine;

public static class KPPlugin
{
	public interface KPCallback
	{
		void ProductValidationSuccess(string productInfosJSON);
		void ProductValidationFailure();
		void ProductPurchaseStart();
		void ProductPurchaseEnd();
		void ProductPurchaseSuccess(string transactionID, string receipt, string gsResponseString);
		void ProductPurchaseFailure(string transactionID, KPError error, string message);
		void ShowSuppportMailformToHangameCompletion();
		void ShowSuppportMailformToOtherCSCompletion();
	}

	public enum KPBuildEnv
	{
		Production,
	}

	public enum KPPlatformID
	{
		IOS,
	}

	public enum KPError
	{
		kKPErrorPaymentFailed,
		kKPErrorDevicePolicy,
	}
}

// The plug-in's component; the game finds it on the object "KPPlugin". Answers come at once.
public class KPPluginController : MonoBehaviour
{
	static bool sPayNextForTest;

	KPPlugin.KPCallback mCallback;
	int mTransactions;

	// For tests only: the next purchase answers paid. Nothing in the game or the Player calls it.
	public static void TestOnlyPayNextPurchase()
	{
		sPayNextForTest = true;
	}

	// The stand-in needs no licence key and takes none.
	public void SetAndroidLicenseKey(string key)
	{
	}

	public void DebugStartLogging()
	{
	}

	public void Initialize(KPPlugin.KPBuildEnv env, string appId, KPPlugin.KPPlatformID platform, string appVersion, bool flag, KPPlugin.KPCallback callback)
	{
		mCallback = callback;
	}

	// Every product is valid; the answer lists their ids as a JSON array.
	public void ProductValidation(List<string> productNames)
	{
		mCallback.ProductValidationSuccess(JsonValues.Write(productNames));
	}

	public void ProductPurchase(string productName, string memberId, object arg3, object arg4)
	{
		string transactionID = "stand-in-" + (++mTransactions);
		mCallback.ProductPurchaseStart();
		if (sPayNextForTest)
		{
			sPayNextForTest = false;
			mCallback.ProductPurchaseSuccess(transactionID, string.Empty, string.Empty);
		}
		else
		{
			mCallback.ProductPurchaseFailure(transactionID, KPPlugin.KPError.kKPErrorPaymentFailed, "not paid: billing is not available");
		}
		mCallback.ProductPurchaseEnd();
	}
}
