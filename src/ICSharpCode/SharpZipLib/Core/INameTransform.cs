/*
 * Maps a file name or a directory name to a new string, each through its own method.
 */
namespace ICSharpCode.SharpZipLib.Core
{
	public interface INameTransform
	{
		string TransformFile(string name);
		string TransformDirectory(string name);
	}
}
