/*
 * Enumerates eight cause kinds, from cyclic or unstable dependency to dense structure.
 */
namespace TelteRex.ArchSmellsNS
{
    public enum ASCause
    {
		A_CYCLIC_DEPENDENCY,
        A_UNSTABLE_DEPENDENCY,
        A_AMBIGUOUS_INTERFACE, 
        A_LARGE_CLASS_COUNT,
        A_HIGH_LOC,
        A_HIGH_LCC,
        A_SCATTERED_FUNCTIONALITY,
        A_DENSE_STRUCTURE
    }
}
