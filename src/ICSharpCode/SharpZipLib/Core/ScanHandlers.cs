/*
 * Delegate signatures for scan events. File and completion handlers share ScanEventArgs, both
 * failure handlers take ScanFailureEventArgs, and the directory and progress handlers each have
 * their own argument type.
 */
namespace ICSharpCode.SharpZipLib.Core
{
	public delegate void CompletedFileHandler(object sender, ScanEventArgs e);
	public delegate void DirectoryFailureHandler(object sender, ScanFailureEventArgs e);
	public delegate void FileFailureHandler(object sender, ScanFailureEventArgs e);
	public delegate void ProcessDirectoryHandler(object sender, DirectoryEventArgs e);
	public delegate void ProcessFileHandler(object sender, ScanEventArgs e);
	public delegate void ProgressHandler(object sender, ProgressEventArgs e);
}
