/*
 * Keeps a shared string-to-string store for debug values behind a lazily created single instance;
 * callers get it from getInstance, which logs whether it reused or created the instance, then read
 * or write entries by name.
 */
using UnityEngine;
using System.Collections;

public class DebugData {
    
    static DebugData Instance;
    
    private static Hashtable DataHassh;

	private DebugData () {
        DataHassh = new Hashtable();
	}
    
    public static DebugData getInstance(){
        Debug.Log("/* ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++ */");
        Debug.Log("【DebugData】 -getInstance");
        if (Instance != null){
            Debug.Log(">>>return Instance");
            return Instance;
        } else {
            Debug.Log(">>>Create Instance");
            Instance = new DebugData();
            return Instance;
        }
    }
    
    public bool checkKye(string name){
        if (DataHassh.ContainsKey(name)){
            return true;
        } else {
            return false;
        }
    }
    
    /// <summary>
    /// Returns the stored string, or the literal "noData" when the name was never set, so a stored
    /// "noData" looks the same as a missing key.
    /// </summary>
    public string getDebugData(string name){
        if (checkKye(name)){
            return (string)DataHassh[name];
        } else {
            return "noData";
        }
    }
    
    /// <summary>
    /// Adds or overwrites; setting one name twice keeps only the latest value.
    /// </summary>
    public void setDebugData(string name, string data){
        DataHassh[name] = data;
    }
}
