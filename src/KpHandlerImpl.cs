/*
 * Receives the purchase plugin's callbacks for one KpController. Each callback logs, writes a
 * status string into the controller's resultConstText and records outcomes in static fields that
 * other code can poll. Validation and purchase outcomes are kept as float flags: 0 until a result
 * arrives, 1 for success, -1 for failure.
 */
using System;
using UnityEngine;

public class KpHandlerImpl : KPPlugin.KPCallback {

    private KpController _controller;

    /// <summary>
    /// These fields are static, so every handler instance shares them. Nothing here sets the flags
    /// back to 0, so a poller sees the last outcome until it resets them.
    /// </summary>
    public static float isProductValidation = 0;
    public static float isProductPurchase;
    public static KPPlugin.KPError  ErrorCode;
    public static String ProductNames;

    public KpHandlerImpl(KpController controller) {
        _controller = controller;
    }

    public void ProductValidationSuccess(string  productInfosJSON)
    {
        UnityEngine.Debug.Log("ProductInfosJSON : " + productInfosJSON);
        UnityEngine.Debug.Log("Validation Success");
        _controller.resultConstText = "Validation Success";
        // Keeps the raw JSON text without parsing it.
        ProductNames = productInfosJSON;
        isProductValidation = 1;
    }

    public void ProductValidationFailure() {
        UnityEngine.Debug.Log("Validation Failure");
        _controller.resultConstText = "Validation Failure";
        isProductValidation = -1;
    }

    public void ProductPurchaseStart() {
        UnityEngine.Debug.Log("Purchase Start");
        _controller.resultConstText = "Purchase Start";
    }

    public void ProductPurchaseEnd() {
        UnityEngine.Debug.Log("Purchase End");
        _controller.resultConstText = "Purchase End";
    }

    public void ProductPurchaseSuccess(string transactionID, string receipt, string gsResponseString) {
        UnityEngine.Debug.Log("TransactionID : " + transactionID);
        UnityEngine.Debug.Log("Receipt : " + receipt);
        UnityEngine.Debug.Log("GsResponseString : " + gsResponseString);
        UnityEngine.Debug.Log("Purchase Success");
        _controller.resultConstText = "Purchase Success";
        isProductPurchase = 1;
    }

    public void ProductPurchaseFailure(string transactionID, KPPlugin.KPError error, string message) {
        UnityEngine.Debug.Log("TransactionID : " + transactionID);
        UnityEngine.Debug.Log("Error : " + error);
        UnityEngine.Debug.Log("Message : " + message);
        UnityEngine.Debug.Log("Purchase Failure");
        _controller.resultConstText = "Purchase Failure:" + error;
        isProductPurchase = -1;
        // ErrorCode is written only on purchase failure, so after a later success it still holds
        // the earlier error.
        ErrorCode = error;
    }

    public void ShowSuppportMailformToHangameCompletion() {
        UnityEngine.Debug.Log("SuppportMailformToHangame Completion");
    }

    public void ShowSuppportMailformToOtherCSCompletion() {
        UnityEngine.Debug.Log("SuppportMailformToOtherCS Completion");
    }
    
}
