/*
 * Logs each Hashtable entry to the Unity console as one "key:value" line, in enumeration order.
 */
using System.Collections;
using UnityEngine;

public static class ExtensionHashtable {
    public static void Dump(this Hashtable hashtable) {
        foreach(DictionaryEntry pair in hashtable)
        {
            Debug.Log(pair.Key + ":" + pair.Value);
        }
    }
}
