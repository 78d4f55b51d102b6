/*
 * Declares an object that exposes the name of its associated file.
 */
namespace Mirelio.Nodes;

public interface IFileStream
{
	string FileName { get; }
}
