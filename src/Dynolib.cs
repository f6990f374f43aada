using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Device and file helpers: the data folder, the zip codec of API bodies, master files and the
/// save, GPS, memory and small list tools.
/// </summary>
/// <remarks>
/// Zip format, the same both ways (client and server stand-in): a zip archive with one deflated
/// entry named "data" holding the text in UTF-8. With a key the entry is encrypted with the
/// traditional PKWARE cipher (ZipCrypto), the key as its password. Decoding reads the first file
/// entry whatever its name, with ZIP_KEY as the password; an entry without encryption needs none.
/// </remarks>
public static class Dynolib
{
	// The password of API requests and replies and of the master files (APIConnecter passes it).
	public const string ZIP_KEY = "cheese_cake";
	private const string ZIP_ENTRY = "data";

	// A device with less memory than this cannot run the game.
	private const int USABLE_MEMORY_MB = 512;

	// Seconds the location service may take to start.
	private const float GPS_TIMEOUT = 20f;

	/// <summary>
	/// The data folder, ending with "/"; created if missing.
	/// </summary>
	public static string GetDocumentPath()
	{
		string path = Application.persistentDataPath + "/";
		Directory.CreateDirectory(path);
		return path;
	}

	/// <summary>
	/// Zips src as UTF-8 text; a null or empty key leaves the entry unencrypted.
	/// </summary>
	public static byte[] ZipEncodeStr(string src, string key)
	{
		byte[] buf = Encoding.UTF8.GetBytes(src);
		using (MemoryStream ms = new MemoryStream())
		{
			using (ZipOutputStream zos = new ZipOutputStream(ms))
			{
				zos.IsStreamOwner = false;
				if (!string.IsNullOrEmpty(key))
				{
					zos.Password = key;
				}
				ZipEntry entry = new ZipEntry(ZIP_ENTRY);
				entry.Size = buf.Length;
				zos.PutNextEntry(entry);
				zos.Write(buf, 0, buf.Length);
				zos.CloseEntry();
				zos.Finish();
			}
			return ms.ToArray();
		}
	}

	/// <summary>
	/// The text of the first entry of a zip made by ZipEncodeStr; throws on anything else.
	/// </summary>
	public static string ZipDecodeBytes(byte[] src)
	{
		using (ZipFile zf = new ZipFile(new MemoryStream(src)))
		{
			zf.Password = ZIP_KEY;
			foreach (ZipEntry entry in zf)
			{
				if (!entry.IsFile)
				{
					continue;
				}
				using (Stream s = zf.GetInputStream(entry))
				using (StreamReader sr = new StreamReader(s, new UTF8Encoding(false)))
				{
					return sr.ReadToEnd();
				}
			}
		}
		throw new InvalidDataException("zip has no entry");
	}

	/// <summary>
	/// The text of the zip file at path. A missing file gives null when is_optional is set (a save
	/// not written yet) and throws otherwise (a master file must be there).
	/// </summary>
	public static string ZipDecode(string path, bool is_optional)
	{
		if (is_optional && !File.Exists(path))
		{
			return null;
		}
		return ZipDecodeBytes(File.ReadAllBytes(path));
	}

	/// <summary>
	/// Shuffles the array in place (Fisher-Yates on UnityEngine.Random) and returns it.
	/// </summary>
	public static T[] ShuffleArray<T>(T[] array)
	{
		for (int i = array.Length - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T tmp = array[i];
			array[i] = array[j];
			array[j] = tmp;
		}
		return array;
	}

	/// <summary>
	/// The items joined by tabs.
	/// </summary>
	public static string ListToTsv(List<string> list)
	{
		return string.Join("\t", list.ToArray());
	}

	public static bool CheckUsableMemory()
	{
		return SystemInfo.systemMemorySize >= USABLE_MEMORY_MB;
	}

	/// <summary>
	/// The device's system name and version.
	/// </summary>
	public static string GetSysGeneration()
	{
		return Environment.OSVersion.VersionString;
	}

	/// <summary>
	/// Asks the location service for one fix; the callback gets (false, 0, 0) when the service is
	/// off, fails or does not start in time.
	/// </summary>
	public static IEnumerator DetectGps(Action<bool, float, float> callback)
	{
		LocationService loc = Input.location;
		if (!loc.isEnabledByUser)
		{
			callback(false, 0f, 0f);
			yield break;
		}

		loc.Start();
		float limit = Time.time + GPS_TIMEOUT;
		while (loc.status == LocationServiceStatus.Initializing && Time.time < limit)
		{
			yield return null;
		}

		if (loc.status == LocationServiceStatus.Running)
		{
			LocationInfo info = loc.lastData;
			callback(true, info.latitude, info.longitude);
		}
		else
		{
			callback(false, 0f, 0f);
		}
		loc.Stop();
	}
}
