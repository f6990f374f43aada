/*
 * Adds conversions to string: number parsing that logs a failure and returns a default, a
 * comma-split CSV reader, and conversion to a rewound MemoryStream.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

// Stringの拡張メソッド
public static class ExtensionString
{
    public static int i(this string str) {
        // Calling this on a null string throws NullReferenceException, since the extension
        // dereferences it.
        return str.GetHashCode();
    }

    public static int ToInt(this string str)
    {
        return str.ToInt(0);
    }

    public static int ToInt(this string str, int defaultValue)
    {
        int result = defaultValue;
        try
        {
            // int.Parse uses the current culture; null, non-numeric or overflowing input is logged
            // and the default returned.
            result = int.Parse(str);
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
        }
        return result;
    }

    public static float ToFloat(this string str)
    {
        return str.ToFloat(0f);
    }

    public static float ToFloat(this string str, float defaultValue)
    {
        float result = defaultValue;
        try
        {
            // The data always uses a dot as the decimal separator, whatever the device locale.
            result = float.Parse(str, CultureInfo.InvariantCulture);
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
        }
        return result;
    }

    public static List<string[]> ParseCSV(this string str, int skipLine = 0)
    {
        List<string[]> result = new List<string[]>();

        int cols, rows;
        string[] lines = str.Split("\n"[0]);
        rows = lines.Length;
        // A trailing newline leaves an empty last element, which this drops. For example,
        // "a,b\nc,d\n" splits into three lines, so rows is 2 and the result is
        // [["a","b"],["c","d"]].
        if (lines[lines.Length - 1].Trim() == string.Empty) rows--;
        string[] col = lines[0].Split(","[0]);
        cols = col.Length;
        if (col[col.Length - 1].Trim() == string.Empty) cols--;

        for (int i = 0; i < rows; i++) 
        {
            // The first skipLine lines, such as a header row, are left out of the result.
            if (i < skipLine)
            {
                continue;
            }
            // Each line is split on every comma with no quote handling, so rows may have different
            // lengths.
            col = lines[i].Split(","[0]);
            result.Add(col);
        }
        return result;
    }
    
    public static MemoryStream ToStream(this string str) {
        MemoryStream stream = new MemoryStream();
        // StreamWriter(Stream) encodes as UTF-8 without a byte order mark. The writer is only
        // flushed, because disposing it would also close the stream.
        StreamWriter writer = new StreamWriter(stream);
        writer.Write(str);
        writer.Flush();
        // Rewinds the stream so the caller reads from the start.
        stream.Position = 0;
        return stream;
    }
}
