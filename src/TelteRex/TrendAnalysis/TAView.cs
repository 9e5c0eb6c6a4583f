/*
 * Enumerates four views; SUMMARY is first, so it is the default value.
 */
namespace TelteRex.TrendAnalysis
{
	public enum TAView
	{
		SUMMARY, DESIGNSMELL, IMPLSMELL, ARCHSMELL
	}
}
