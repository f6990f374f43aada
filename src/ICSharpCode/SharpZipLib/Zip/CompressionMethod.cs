/*
 * Numbered compression method codes, and a Zip64 setting whose default is Off.
 */
namespace ICSharpCode.SharpZipLib.Zip
{
	public enum CompressionMethod
	{
		Stored = 0,
		Deflated = 8,
		Deflate64 = 9,
		BZip2 = 11,
		WinZipAES = 99,
	}

	public enum UseZip64
	{
		Off = 0,
		On = 1,
		Dynamic = 2,
	}
}
