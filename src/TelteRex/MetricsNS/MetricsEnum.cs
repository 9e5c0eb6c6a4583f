/*
 * Enumerates metric identifiers; NON comes first, so it is the default value, zero.
 */
namespace TelteRex.MetricsNS
{
    public enum MetricsEnum
    {
        NON, //None
        NOF,
        NOM,
        NOP,
        NOPF,
        NOPM,
        LOC,
        WMC,
        MLOC,
        CC,
        PC,
        NC,
        DIT,
        LCOM,
        FANIN,
        FANOUT
    }
}
