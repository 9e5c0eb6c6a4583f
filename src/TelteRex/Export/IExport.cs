/*
 * Declares a single Export operation, driven by an ExportProperties argument.
 */
namespace TelteRex.Export
{
    public interface IExport
    {
        void Export(ExportProperties expProperties);
    }
}
