using System.IO;

/// <summary>
/// File helpers of the save data, in the zip format of Dynolib.
/// </summary>
public static class Zenlavan
{
	public static string GetDocumentPath()
	{
		return Dynolib.GetDocumentPath();
	}

	/// <summary>
	/// See Dynolib.ZipDecode: with is_optional set, a missing file gives null.
	/// </summary>
	public static string ZipDecode(string path, bool is_optional)
	{
		return Dynolib.ZipDecode(path, is_optional);
	}

	/// <summary>
	/// Writes data zipped (no password) to path, replacing the file.
	/// </summary>
	public static void ZipEncodeWrite(string data, string path)
	{
		File.WriteAllBytes(path, Dynolib.ZipEncodeStr(data, null));
	}

	/// <summary>
	/// The billing licence key is held in native code, which this build does not have: no key.
	/// </summary>
	public static string GetCooking3()
	{
		return null;
	}
}
