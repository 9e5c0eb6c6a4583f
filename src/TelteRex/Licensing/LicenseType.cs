/*
 * Enumerates four license kinds; Professional is first, so it is the default.
 */
namespace TelteRex.Licensing
{
    public enum LicenseType
    {
        Professional, WorkingTrial, Trial, Academic
    };
}
