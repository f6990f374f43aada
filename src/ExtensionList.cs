/*
 * Adds bounds-checked reads and removals to List<T>. GetValue returns default(T) for an
 * out-of-range index, and First, Extract and Shift build on it, so an empty list yields default(T)
 * instead of throwing.
 */
using System;
using System.Collections.Generic;

// Listの拡張メソッド
// js側の関数のリストを参考に作成
public static class ExtensionList {
    // 範囲外のインデックスの場合はデフォルト値を返す
    public static T GetValue<T>(this List<T> list, int index)
    {
        T value = default(T);
        if (index >= 0 && index < list.Count)
        {
            value = list[index];
        }
        return value;
    }

    // 先頭の要素を返す
    public static T First<T>(this List<T> list)
    {
        return list.GetValue(0);
    }

    // 指定位置の要素を取り出してリストから削除する
    public static T Extract<T>(this List<T> list, int index)
    {
        T value = list.GetValue(index);
        // The index is checked again so an out-of-range index leaves the list unchanged. The
        // caller cannot tell a missing element from a stored default(T).
        if (index >= 0 && index < list.Count)
        {
            list.RemoveAt(index);
        }
        return value;
    }

    // 先頭に要素を追加する
    public static void Unshift<T>(this List<T> list, T obj)
    {
        list.Insert(0, obj);
    }

    // 先頭の要素を取り出す
    public static T Shift<T>(this List<T> list)
    {
        return list.Extract(0);
    }
}
