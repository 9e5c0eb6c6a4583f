/*
 * Writes analysis results as comma-separated files into one folder, in one of two modes. If there
 * is no trend unit list, each checked project gets six report files and one summary file covers
 * all non-referenced analyzed projects. If there is a trend unit list, a trend summary and three
 * per-version smell files are written instead. Each per-project writer finds its data through
 * GetAnalyzedProject, writes a header row, then writes one row per item. Text fields are not
 * quoted; commas and line breaks in them are replaced so that every record stays on one row with a
 * fixed column count.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using TelteRex.ArchSmellsNS;
using TelteRex.DesignSmellsNS;
using TelteRex.ImplSmellsNS;
using TelteRex.MetricsNS;
using TelteRex.TrendAnalysis;
using SourceModel;
using Designite.Utils;

namespace TelteRex.Export
{
    public class ExportToCSV : IExport
    {
        /// <summary>
        /// The source argument is not stored and the class has no fields, so each Export call
        /// depends only on its ExportProperties.
        /// </summary>
        public ExportToCSV(TelemetrySource source) { }
        public void Export(ExportProperties exProperties)
        {
            // Output is always split across several files, so a request for a single file is
            // rejected with ArgumentException before anything is written.
            if (exProperties.IsExportToOneFile)
            {
                throw new ArgumentException();
            }

            // Every output path is built with Path.Combine on FolderPath, so a null folder is
            // rejected up front.
            if (exProperties.FolderPath == null)
            {
                throw new ArgumentException();
            }

            // Only a null trend list selects per-project mode. A non-null but empty list still
            // takes the trend branch, which then writes just the trend summary header.
            if (exProperties.TrendAnalysisUnitList == null)
            {
                foreach (Projects prj in exProperties.ProjectList)
                {
                    // Only checked projects get per-project files. The summary written afterwards
                    // still counts every non-referenced analyzed project, whether it is checked or
                    // not.
                    if (prj.IsChecked)
                    {
                        ExportClassMetricsPrj(prj, exProperties);
                        ExportMethodMetricsPrj(prj, exProperties);
                        ExportSmellsPrj(prj, exProperties);
                        ExportImplSmellsPrj(prj, exProperties);
                        ExportArchSmellsPrj(prj, exProperties);
                        ExportNamespaceMetricsPrj(prj, exProperties);
                    }
                }

                ExportSummary(exProperties);
            }
            else
            {
                //FOR TREND_ANALYSIS_REPORT:
                ExportTrendSummary(exProperties.TrendAnalysisUnitList, exProperties.FolderPath);
                // Trend summary rows and per-version files come from the same units. Two units
                // with the same Version write to the same file names, and the later unit
                // overwrites the earlier one.
                foreach (TrendAnalysisUnit unit in exProperties.TrendAnalysisUnitList)
                {
                    ExportDesignSmellsTrend(unit, exProperties.FolderPath);
                    ExportImplSmellsTrend(unit, exProperties.FolderPath);
                    ExportArchSmellsTrend(unit, exProperties.FolderPath);
                }
            }
        }

        private void ExportNamespaceMetricsPrj(Projects prj, ExportProperties exProperties)
        {
            // The file name is a fixed prefix, the project path and a fixed suffix, so each
            // checked project gets its own set of six files.
            StreamWriter nsMetricsCsvWriter =
                new StreamWriter(Path.Combine(exProperties.FolderPath, "Wellarex_" + prj.PrjPath + "_NamespaceMetrics.csv"));

            SM_Project sm_project = GetAnalyzedProject(prj.PrjPath, exProperties).GetProject();
            nsMetricsCsvWriter.WriteLine("Project,Namespace,Ca types,Ce types");
            foreach (SM_Namespace ns in sm_project.GetAllNamespaces())
            {
                string line = sm_project.Name + ",";
                // Incoming (Ca) and outgoing (Ce) type lists are each flattened by GetFlatString
                // into one apostrophe-separated cell, so the row keeps exactly four columns.
                line += ns.GetName() + "," + GetFlatString(ns.getCa_incomingDependencies()) + "," + GetFlatString(ns.getCe_outgoingDependencies());
                nsMetricsCsvWriter.WriteLine(line);
            }

            nsMetricsCsvWriter.Close();
        }

        private void ExportArchSmellsTrend(TrendAnalysisUnit unit, string folderPath)
        {
            StreamWriter archSmellsTrendCsvWriter =
                new StreamWriter(Path.Combine(folderPath, "Wellarex_ArchSmellsTrend_" + unit.Version + ".csv"));
            archSmellsTrendCsvWriter.WriteLine("Architecture Smells,Project,Namespace,Smell Status");
            foreach (ArchSmellItem asmell in unit.AsmellsList)
            {
                // Only the status is converted with ToString; the other fields are written exactly
                // as stored.
                string line = asmell.SmellName + "," + asmell.ProjectName +
                              "," + asmell.NamespaceName + "," + asmell.SmellStatus.ToString();
                archSmellsTrendCsvWriter.WriteLine(line);
            }

            archSmellsTrendCsvWriter.Close();
        }

        private void ExportArchSmellsPrj(Projects prj, ExportProperties exProperties)
        {
            StreamWriter projectArchSmellsCsvWriter =
                new StreamWriter(Path.Combine(exProperties.FolderPath, "Wellarex_" + prj.PrjPath + "_ArchSmells.csv"));

            AnalyzedProject analyzedProject = GetAnalyzedProject(prj.PrjPath, exProperties);

            List<ArchSmellItem> list = new List<ArchSmellItem>();
            // The smell list is copied into a new local list before the loop, so the analyzed
            // project's own list is never modified here.
            list.AddRange(analyzedProject.GetArchitectureSmellList());

            projectArchSmellsCsvWriter.WriteLine("Architecture smell,Project,Namespace,Cause,Responsible Classes");
            foreach (ArchSmellItem smell in list)
            {
                // The cause text and the instance text are joined first and then cleaned as one
                // string. Newlines become spaces and commas become apostrophes, so the combined
                // text fills a single cell. Responsible classes only have their commas replaced.
                projectArchSmellsCsvWriter.WriteLine(smell.SmellName + "," + smell.ProjectName + "," + smell.NamespaceName + "," +
                                                     (ArchSmellConstants.getSmellCauseDescription(smell.Cause) +
                                                                smell.Instances).Replace("\n", " ").Replace("\r", " ").Replace(",", "'")+ ","+
                                                     smell.ResponsibleClasses.Replace(",","'"));
            }

            projectArchSmellsCsvWriter.Close();
        }

        private void ExportSummary(ExportProperties exportProperties)
        {
            StreamWriter summaryCsvWriter =
                new StreamWriter(Path.Combine(exportProperties.FolderPath, "Wellarex_AnalysisSummary.csv"));


            // Totals start at zero, so with no qualifying projects the summary still gets a data
            // row of zeros. LOC is summed as a double; the other totals are ints.
            double LOC = 0.0;
            int noTypes = 0;
            int noNs = 0;
            int noIsmells = 0;
            int noDsmells = 0;
            int noAsmells = 0;
            int noAnalyzedPrj = 0;

            summaryCsvWriter.WriteLine(
                "Number of analyzed projects,Total LOC,Total types,Total namespaces,Total implementation smells detected,Total design smells detected,Total architecture smells detected");

            foreach (AnalyzedProject analyzedProject in exportProperties.AnalyzedProjectList)
            {
                // Referenced projects are skipped, so none of their LOC, types, namespaces or
                // smells are added to the totals.
                if (!analyzedProject.GetProject().IsReferencedProject)
                {
                    SM_Project prj = analyzedProject.GetProject();
                    noAnalyzedPrj++;
                    LOC += prj.GetFileLoc();
                    noNs += prj.GetAllNamespaces().Count;

                    // The type total sums GetAllTypes over every namespace. For example,
                    // namespaces holding 4 and 7 types add 11.
                    foreach (SM_Namespace ns in prj.GetAllNamespaces())
                    {
                        noTypes += ns.GetAllTypes().Count;
                    }

                    noIsmells += analyzedProject.GetImplSmellList().Count;
                    // Design smells are the sum of the same four categories that ExportSmellsPrj
                    // writes. For example, 3 abstraction, 2 encapsulation, 0 modularization and 1
                    // hierarchy smells add 6.
                    noDsmells += analyzedProject.GetAbstractionSmellList().Count +
                                 analyzedProject.GetEncapsulationSmellList().Count +
                                 analyzedProject.GetModularizationSmellList().Count +
                                 analyzedProject.GetHierarchySmellList().Count;
                    noAsmells += analyzedProject.GetArchitectureSmellList().Count;
                }
            }

            // The summary file has exactly one data row, written after all projects have been
            // accumulated.
            summaryCsvWriter.WriteLine(noAnalyzedPrj.ToString() + "," + LOC.ToString() + "," + noTypes + "," + noNs +
                                       "," + noIsmells.ToString() + "," + noDsmells.ToString() + "," +
                                       noAsmells.ToString());
            summaryCsvWriter.Close();
        }

        private void ExportImplSmellsTrend(TrendAnalysisUnit unit, string folderPath)
        {
            StreamWriter isTrendCsvWriter =
                new StreamWriter(Path.Combine(folderPath, "Wellarex_ImplSmellsTrend_" + unit.Version + ".csv"));
            isTrendCsvWriter.WriteLine("Implementation Smells,Namespace,Class,Method,Smell Status");
            foreach (ImplSmellItem ismell in unit.IsmellsList)
            {
                // The class name has its commas replaced by semicolons; the method name is written
                // as it is.
                string line = ismell.SmellName + "," + ismell.NamespaceName + "," +
                              ismell.ClassName.Replace(",", ";") + "," + ismell.MethodName + "," +
                              ismell.SmellStatus.ToString();
                isTrendCsvWriter.WriteLine(line);
            }

            isTrendCsvWriter.Close();
        }

        private void ExportDesignSmellsTrend(TrendAnalysisUnit unit, string folderPath)
        {
            StreamWriter dsTrendCsvWriter =
                new StreamWriter(Path.Combine(folderPath, "Wellarex_DesignSmellsTrend_" + unit.Version + ".csv"));
            dsTrendCsvWriter.WriteLine("Design Smells,Namespace,Class,Smell Status");
            foreach (DesignSmellItem dsmell in unit.DsmellsList)
            {
                // This mirrors the implementation trend file without a method column, giving four
                // columns per row.
                string line = dsmell.SmellName + "," + dsmell.NamespaceName + "," +
                              dsmell.ClassName.Replace(",", ";") + "," + dsmell.SmellStatus.ToString();
                dsTrendCsvWriter.WriteLine(line);
            }

            dsTrendCsvWriter.Close();
        }

        private void ExportTrendSummary(List<TrendAnalysisUnit> list, string folderPath)
        {
            StreamWriter trendSummaryCsvWriter =
                new StreamWriter(Path.Combine(folderPath, "Wellarex_TrendSummary.csv"));
            trendSummaryCsvWriter.WriteLine(
                "Version,Smells Introduced,Smells Remained,Smells Removed,Total Smells,LOC,Smell Density (per KLOC)");
            foreach (TrendAnalysisUnit unit in list)
            {
                // SmellDensity is formatted with the invariant culture so its decimal separator is
                // always a point. For example, 1.5 stays 1.5; a culture that writes 1,5 would
                // split the value across two columns.
                string line = unit.Version + "," + unit.SmellsIntroduced + "," + unit.SmellsRemained + ","
                              + unit.SmellsRemoved + "," + unit.TotalSmells + ","
                              + unit.TotalLoc + "," + unit.SmellDensity.ToString(CultureInfo.InvariantCulture);
                trendSummaryCsvWriter.WriteLine(line);
            }

            trendSummaryCsvWriter.Close();
        }

        private void ExportImplSmellsPrj(Projects prj, ExportProperties exProperties)
        {
            StreamWriter projectImplSmellsCsvWriter =
                new StreamWriter(Path.Combine(exProperties.FolderPath, "Wellarex_" + prj.PrjPath + "_ImpSmells.csv"));

            // The list returned by the analyzed project is used directly, so rows appear in the
            // order that list holds.
            List<ImplSmellItem> list = GetAnalyzedProject(prj.PrjPath, exProperties).GetImplSmellList();

            projectImplSmellsCsvWriter.WriteLine("Implementation smell,Namespace,Class,File,Method,Description");
            foreach (ImplSmellItem smell in list)
            {
                // The description is cleaned of line feeds, commas and carriage returns so that a
                // multi-line description stays one cell. Class names use semicolons instead of
                // commas.
                string line = smell.SmellName + "," + smell.NamespaceName + "," + smell.ClassName.Replace(",", ";") + "," +
                              smell.FileName + "," + smell.MethodName + "," +
                              smell.Description.Replace("\n", " ").Replace(",", "'").Replace("\r", " ");
                projectImplSmellsCsvWriter.WriteLine(line);
            }

            projectImplSmellsCsvWriter.Close();
        }

        private void ExportSmellsPrj(Projects prj, ExportProperties exProperties)
        {
            StreamWriter projectSmellsCsvWriter =
                new StreamWriter(Path.Combine(exProperties.FolderPath, "Wellarex_" + prj.PrjPath + "_DesignSmells.csv"));

            AnalyzedProject analyzedProject = GetAnalyzedProject(prj.PrjPath, exProperties);

            // Rows are grouped by category in a fixed order: abstraction, encapsulation,
            // modularization, then hierarchy smells.
            List<DesignSmellItem> list = new List<DesignSmellItem>();
            list.AddRange(analyzedProject.GetAbstractionSmellList());
            list.AddRange(analyzedProject.GetEncapsulationSmellList());
            list.AddRange(analyzedProject.GetModularizationSmellList());
            list.AddRange(analyzedProject.GetHierarchySmellList());

            projectSmellsCsvWriter.WriteLine("Design smell,Namespace,Class,File,Cause");
            foreach (DesignSmellItem smell in list)
            {
                // As in the architecture export, the cause description and instances are joined
                // and then cleaned. Only the class name is cleaned separately.
                projectSmellsCsvWriter.WriteLine(smell.SmellName + "," + smell.NamespaceName + "," + smell.ClassName.Replace(",", ";") +
                                                 "," + smell.FileName + "," + (SmellConstants.GetSmellCauseDescription(smell.Cause) +
                                                        smell.Instances).Replace("\n", " ").Replace("\r", " ").Replace(",", "'"));
            }

            projectSmellsCsvWriter.Close();
        }

        private void ExportMethodMetricsPrj(Projects prj, ExportProperties exProperties)
        {
            StreamWriter projectMetricsCsvWriter =
                new StreamWriter(Path.Combine(exProperties.FolderPath, "Wellarex_" + prj.PrjPath + "_MethodMetrics.csv"));

            List<MethodMetricsItem> list = GetAnalyzedProject(prj.PrjPath, exProperties).GetMethodMetricsList();

            projectMetricsCsvWriter.WriteLine("Method,LOC,CC,PC");
            foreach (MethodMetricsItem item in list)
            {
                // Only the method name can contain commas, for example from parameter lists, so it
                // alone is cleaned. LOC, CC and PC are written as they are.
                projectMetricsCsvWriter.WriteLine(item.Name.Replace(",", ";") + "," + item.LOC + "," + item.CC +
                                                  "," + item.PC);
            }

            projectMetricsCsvWriter.Close();
        }

        private void ExportClassMetricsPrj(Projects prj, ExportProperties exProperties)
        {
            StreamWriter projectMetricsCsvWriter =
                new StreamWriter(Path.Combine(exProperties.FolderPath, "Wellarex_" + prj.PrjPath + "_ClassMetrics.csv"));

            List<ClassMetricsItem> list = GetAnalyzedProject(prj.PrjPath, exProperties).GetClassMetricsList();

            projectMetricsCsvWriter.WriteLine(
                "Namespace,Type,NOF,NOM,NOP,NOPF,NOPM,LOC,WMC,NC,DIT,LCOM,Fan-Out,Fan-In,Fan-Out types,Fan-In types");
            foreach (ClassMetricsItem item in list)
            {
                // The namespace is read from the item's type rather than from the item itself.
                // Lcom uses the invariant culture so that a decimal comma cannot add a column.
                projectMetricsCsvWriter.WriteLine(item.Type.GetNamespace().GetName() + "," + item.Name.Replace(",", ";") + "," + item.Nof + "," +
                                                  item.Nom + "," + item.Nop + "," + item.Nopf + "," + item.Nopm +
                                                  "," + item.Loc + "," + item.Wmc + "," + item.Nc + "," + item.Dit +
                                                  "," + item.Lcom.ToString(CultureInfo.InvariantCulture) + "," + item.FanOut + "," + item.FanIn + "," +
                                                  GetFlatString(item.Type.GetAssociatedTypeList()) + "," +
                                                  GetFlatString(item.Type.GetDependentTypeList()));
            }

            projectMetricsCsvWriter.Close();
        }

        /// <summary>
        /// Joins types as "Namespace.Type" entries separated by an apostrophe and a space. A null
        /// list gives an empty string. For example, types X in A and Y in B give "A.X' B.Y".
        /// </summary>
        private string GetFlatString(List<SM_Type> list)
        {
            if (list == null)
                return "";
            string result = "";

            foreach (SM_Type s in list)
            {
                // The separator goes before every entry except the first. Each entry contains a
                // dot, so the result is non-empty after the first entry.
                if (!result.Equals(""))
                    result += "' ";
                result += s.GetNamespace().GetName() + "." + s.GetName().Replace(",", ";");
            }

            return result;
        }

        /// <summary>
        /// Searches linearly and returns the first project whose ProjectName equals the given path
        /// under a case-sensitive ordinal comparison. It returns null when nothing matches.
        /// </summary>
        private AnalyzedProject GetAnalyzedProject(string prjName, ExportProperties exPr)
        {
            foreach (AnalyzedProject ap in exPr.AnalyzedProjectList)
            {
                if (ap.ProjectName.Equals(prjName))
                {
                    return ap;
                }
            }

            return null;
        }
    }
}
