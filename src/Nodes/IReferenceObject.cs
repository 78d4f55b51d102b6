/*
 * Declares an object carrying a settable integer reference id, as registered in a references
 * table.
 */
namespace Mirelio.Nodes;

public interface IReferenceObject
{
	int ReferenceId { get; set; }
}
