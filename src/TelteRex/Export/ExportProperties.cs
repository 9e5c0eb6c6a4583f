/*
 * Carries the settings for one export run: the background worker, the target folder or file, the
 * solution name, and the project, analysed-project and trend lists. Whatever code runs the export
 * reads these as plain properties.
 */
using TelteRex.TrendAnalysis;
using System.Collections.Generic;
using System.ComponentModel;

namespace TelteRex.Export
{
    public class ExportProperties
    {
        public BackgroundWorker Sender { get; set; }
        public string FolderPath { get; set; }
        public List<AnalyzedProject> AnalyzedProjectList { get; set; }
        public bool IsExportToOneFile { get; set; }
        public string SolutionName { get; set; }
        public IEnumerable<Projects> ProjectList { get; set; }
        public string ExportFileName { get; set; }
        public List<TrendAnalysisUnit> TrendAnalysisUnitList { get; set; }
    }
}
