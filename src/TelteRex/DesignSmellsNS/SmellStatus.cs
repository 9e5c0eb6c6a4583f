/*
 * Enumerates three status values, Introduced, Remained and Removed; Introduced is the default.
 */
namespace TelteRex.DesignSmellsNS
{
    public enum SmellStatus
    {
        Introduced, Remained, Removed
    }
}
