/*
 * Declares the contracts for updating a zip archive. Storage supplies temporary or direct-update
 * streams according to its Safe or Direct mode. Data sources yield entry content either with or
 * without the entry itself. Numbered test stages and strategies, plus a callback that receives a
 * test status and a message, support testing an archive.
 */
using System.IO;

namespace ICSharpCode.SharpZipLib.Zip
{
	public enum FileUpdateMode
	{
		Safe = 0,
		Direct = 1,
	}

	public interface IArchiveStorage
	{
		FileUpdateMode UpdateMode { get; }
		Stream GetTemporaryOutput();
		Stream ConvertTemporaryToFinal();
		Stream MakeTemporaryCopy(Stream stream);
		Stream OpenForDirectUpdate(Stream stream);
		void Dispose();
	}

	public interface IDynamicDataSource
	{
		Stream GetSource(ZipEntry entry, string name);
	}

	public interface IStaticDataSource
	{
		Stream GetSource();
	}

	public enum TestOperation
	{
		Initialising = 0,
		EntryHeader = 1,
		EntryData = 2,
		EntryComplete = 3,
		MiscellaneousTests = 4,
		Complete = 5,
	}

	public enum TestStrategy
	{
		FindFirstError = 0,
		FindAllErrors = 1,
	}

	public delegate void ZipTestResultHandler(TestStatus status, string message);
}
