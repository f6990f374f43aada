/*
 * Reads typed values out of nested dictionaries whose inner objects are Dictionary<string, object>
 * and whose arrays are List<object>. Every typed getter reads through GetNestValue. For string
 * keys, GetNestValue treats '.' as a path separator and walks one nested dictionary per segment,
 * returning default(TVALUE) with a warning when a segment is missing. Each type has a defaulted
 * overload that converts the raw value and falls back to the supplied default, and a shorter
 * overload that calls it with a fixed default. GetBool and GetDateTime read through GetInt and
 * GetStr instead of reading the value directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Dictionaryの拡張メソッド
public static class ExtensionDictionary
{
    // 階層化Dictionaryから値を取得するメソッド
    // 取得用のキーに'.'が含まれていると掘り下げて取得する
    public static TVALUE GetNestValue<TKEY, TVALUE>(this Dictionary<TKEY, TVALUE> dictionary, TKEY key)
    {
        // Only string keys can hold a path; any other key type is a single direct lookup.
        if (typeof(TKEY) != typeof(string))
        {
            return dictionary.GetValue(key);
        }

        TVALUE result = default(TVALUE);
        string skey = key as string;
        // Example: "user.profile.name" becomes ["user", "profile", "name"]. The first two segments
        // must each hold a Dictionary<string, TVALUE>, and the last is read from the innermost
        // one. A key with no '.' is one segment and reads the top level, so a literal key that
        // contains '.' cannot be reached.
        string[] keys = skey.Split('.');
        // For string keys this cast succeeds, so container starts as the top-level dictionary.
        Dictionary<string, TVALUE> container = dictionary as Dictionary<string, TVALUE>;
        for (int i = 0; i < keys.Length; ++i)
        {
            string k = keys[i];
            if (i == keys.Length - 1)
            {
                // If an earlier segment held something other than a dictionary, container is null
                // here and default is returned without a warning.
                if (container != null)
                {
                    if (container.ContainsKey(k))
                    {
                        result = container.GetValue(k);
                    }
                    else
                    {
                        Debug.LogWarning("not contains key in dictionary: " + key);
                    }
                }
                break;
            }

            // When an earlier level was not a dictionary, container is null, so a path
            // running past a leaf stops here.
            if (container != null && container.ContainsKey(k))
            {
                // With TVALUE = object, the nested value must be exactly Dictionary<string,
                // object>; any other type makes the cast give null.
                container = container.GetValue(k) as Dictionary<string, TVALUE>;
            }
            else
            {
                Debug.LogWarning("not contains key in dictionary: " + key);
                break;
            }
        }

        return result;
    }

    // キーから値を取得するメソッド
    public static TVALUE GetValue<TKEY, TVALUE>(this Dictionary<TKEY, TVALUE> dictionary, TKEY key)
    {
        TVALUE value = default(TVALUE);
        // TryGetValue sets value to default(TVALUE) on a miss, so a missing key returns null or
        // zero instead of throwing.
        dictionary.TryGetValue(key, out value);
        return value;
    }

    // 文字列型値を返す
    public static string GetStr<TKEY, TVALUE>(this Dictionary<TKEY, TVALUE> dictionary, TKEY key)
    {
        // A missing or non-string value already returns string.Empty through the defaulted
        // overload. The catch only rewraps an exception thrown inside it, such as the one from
        // splitting a null string key, as one that names the key.
        try
        {
            return dictionary.GetStr(key, string.Empty);
        }
        catch
        {
            throw new Exception("Value not found. (key=" + key + ")");
        }
    }

    // 文字列型値を返す
    public static string GetStr<TKEY, TVALUE>(this Dictionary<TKEY, TVALUE> dictionary, TKEY key, string defaultValue)
    {
        // Dictionaryから値を取得
        string value = GetNestValue(dictionary, key) as string;
        // The as cast turns a non-string value, such as a stored number, into null, so it also
        // falls back to defaultValue.
        if (value == null)
        {
            value = defaultValue;
        }
        return value;
    }

    // int型値を返す
    public static int GetInt<TKEY, TVALUE>(this Dictionary<TKEY, TVALUE> dictionary, TKEY key)
    {
        // Missing keys and unconvertible values give 0 here, because the defaulted overload
        // catches conversion errors itself.
        try
        {
            return dictionary.GetInt(key, 0);
        }
        catch
        {
            throw new Exception("Value not found. (key=" + key + ")");
        }
    }

    // int型値を返す
    public static int GetInt<TKEY, TVALUE>(this Dictionary<TKEY, TVALUE> dictionary, TKEY key, int defaultValue)
    {
        // Dictionaryから値を取得
        TVALUE value = GetNestValue(dictionary, key);
        int data = defaultValue;
        // Convert.ToInt32 parses strings with the current culture and rounds floating values to
        // the nearest even number, e.g. 2.5 gives 2 and 3.7 gives 4. A failed or overflowing
        // conversion is logged and defaultValue is kept.
        try
        {
            if (value != null)
            {
                // 値がnullでない場合
                data = Convert.ToInt32(value);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("key: " + key + " " + e);
        }
        return data;
    }

    // long型値を返す
    public static long GetLong<TKEY, TVALUE>(this Dictionary<TKEY, TVALUE> dictionary, TKEY key)
    {
        try
        {
            return dictionary.GetLong(key, 0);
        }
        catch {
            throw new Exception("Value not found. (key=" + key + ")");
        }
    }

    // long型値を返す
    public static long GetLong<TKEY, TVALUE>(this Dictionary<TKEY, TVALUE> dictionary, TKEY key, long defaultValue)
    {
        // Dictionaryから値を取得
        TVALUE value = GetNestValue(dictionary, key);
        long data = defaultValue;
        try
        {
            // Works like GetInt but with Convert.ToInt64, so a value beyond the int range, e.g.
            // 3000000000, converts instead of falling back.
            if (value != null)
            {
                // 値がnullでない場合
                data = Convert.ToInt64(value);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("key: " + key + " " + e);
        }
        return data;
    }
    
    public static float GetFloat<TKEY, TVALUE>(this Dictionary<TKEY, TVALUE> dictionary, TKEY key)
    {
        try
        {
            return dictionary.GetFloat(key, 0f);
        }
        catch {
            throw new Exception("Value not found. (key=" + key + ")");
        }
    }
    
    public static float GetFloat<TKEY, TVALUE>(this Dictionary<TKEY, TVALUE> dictionary, TKEY key, float defaultValue)
    {
        // Dictionaryから値を取得
        TVALUE value = GetNestValue(dictionary, key);
        float data = defaultValue;
        // Convert.ToSingle takes numeric values directly and parses strings with the current
        // culture; a failure is logged and defaultValue is kept.
        try
        {
            if (value != null)
            {
                // 値がnullでない場合
                data = Convert.ToSingle(value);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
        }
        return data;
    }
    
    // bool型値を返す
    public static bool GetBool<TKEY, TVALUE>(this Dictionary<TKEY, TVALUE> dictionary, TKEY key)
    {
        try
        {
            return dictionary.GetBool(key, false);
        }
        catch {
            throw new Exception("Value not found. (key=" + key + ")");
        }
    }

    // bool型値を返す
    public static bool GetBool<TKEY, TVALUE>(this Dictionary<TKEY, TVALUE> dictionary, TKEY key, bool defaultValue)
    {
        //0または1の整数として送られてくる
        int data = dictionary.GetInt(key, -1);
        bool result = defaultValue;
        // -1 marks a missing or unconvertible value. Only a stored 1, or true (which
        // Convert.ToInt32 maps to 1), gives true, and any other number gives false. A stored -1 is
        // treated as absent and returns defaultValue.
        if (data != -1)
        {
            result = data == 1;
        }
        return result;
    }

    // DateTime型値を返す
    public static DateTime GetDateTime<TKEY, TVALUE>(this Dictionary<TKEY, TVALUE> dictionary, TKEY key)
    {
        try
        {
            return dictionary.GetDateTime(key, DateTime.MinValue);
        }
        catch {
            throw new Exception("Value not found. (key=" + key + ")");
        }
    }

    // DateTime型値を返す
    public static DateTime GetDateTime<TKEY, TVALUE>(this Dictionary<TKEY, TVALUE> dictionary, TKEY key, DateTime defaultValue)
    {
        // 文字列型として値を取得
        string value = dictionary.GetStr(key, null);
        // Because the value comes through GetStr, a non-string value, such as a stored DateTime,
        // counts as missing and returns defaultValue.
        DateTime data = defaultValue;
        // DateTime.Parse uses the current culture; an unparsable string is logged and defaultValue
        // is returned.
        try
        {
            // 値がnullでない場合
            if (value != null)
            {
                // DateTimeが解析可能な文字列（yyyy/mm/dd hh:mm:ss等）はDateTimeに変換して返却
                data = DateTime.Parse(value);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("value: " + value + e);
        }
        return data;
    }

    // Dictionaryの配列を返す
    public static List<Dictionary<string, object>> GetList<TKEY, TVALUE>(this Dictionary<TKEY, TVALUE> dictionary, TKEY key)
    {
        // 値を取得
        TVALUE value = GetNestValue(dictionary, key);

        // 値が配列の場合
        List<object> list = value as List<object>;
        // data starts empty, so a missing key or a non-list value yields an empty list rather than
        // null.
        List<Dictionary<string, object>> data = new List<Dictionary<string, object>>();
        if (list != null)
        {
            // ConvertAll keeps one entry per element, so an element that is not a
            // Dictionary<string, object> becomes a null entry instead of being skipped.
            data = list.ConvertAll(item =>
                                   {
                return item as Dictionary<string, object>;
            });
        }
        return data;
    }

    // Dictionaryを直接取得
    public static Dictionary<string, object> GetDictionary<TKEY, TVALUE>(this Dictionary<TKEY, TVALUE> dictionary, TKEY key)
    {
        // 辞書型で値を取得
        TVALUE value = GetNestValue(dictionary, key);
        // Returns null when the key is missing or holds anything other than a Dictionary<string,
        // object>.
        Dictionary<string, object> sub_data = value as Dictionary<string, object>;
        return sub_data;
    }

    // 中身を見るためのログ出力
    public static void Dump<TKEY, TVALUE>(this Dictionary<TKEY, TVALUE> dictionary)
    {
        foreach (KeyValuePair<TKEY, TVALUE> pair in dictionary)
        {
            // Concatenation turns a null value into an empty string, so such an entry prints as
            // "key:".
            Debug.Log(pair.Key + ":" + pair.Value);
        }
    }
}
