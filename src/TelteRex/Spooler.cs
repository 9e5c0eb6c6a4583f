/*
 * Builds telemetry messages as comma-separated KEY=value pairs and hands them to
 * SpoolerUtils.sendMessage. SendAnalysisSummary starts with the solution name, message type and
 * source. It then appends total lines of code, the duplication percentage, and fixed-order
 * segments of implementation, design and architecture smell counts read from the solution summary.
 * SendTrendAnalysisSummary instead sends one block of introduced, remaining and removed counts per
 * trend unit, numbered from V1. The key order written here is the message layout, so adding or
 * reordering a key changes every message sent.
 */
using TelteRex.TrendAnalysis;
using Designite.Utils;
using System.Collections.Generic;
using System.Globalization;

namespace TelteRex
{
    public class Spooler
    {
        public void SendAnalysisSummary(AnalyzedSolutionSummary solutionSummary, TelemetrySource source)
        {
            string spoolMsg = SpoolerUtils.GetMsgRequiredParts(solutionSummary.SolutionName, MessageType.SUMMARY.ToString(), source.ToString());
            string totalLOC = "LOC=" + solutionSummary.TotalLoc.ToString();
            // InvariantCulture keeps the decimal point as '.', so a value such as 12.5 cannot add
            // an extra comma to the comma-separated message.
            string totalDUP = "DUP=" + solutionSummary.TotalDupPercent.ToString(CultureInfo.InvariantCulture);

            string implSmellStr = GetImplSmellsStr(solutionSummary);
            string designSmellStr = GetDesignSmellsStr(solutionSummary);
            string archSmellStr = GetArchSmellsStr(solutionSummary);

            // Segments are joined in this order: required parts, LOC, DUP, implementation, design,
            // then architecture.
            SpoolerUtils.sendMessage(spoolMsg + "," +
                totalLOC + "," + totalDUP + "," +
                implSmellStr + "," +
                designSmellStr + "," + archSmellStr);


        }

        private string GetArchSmellsStr(AnalyzedSolutionSummary solutionSummary)
        {
            SummaryArchSmellsCount SmellsCountObj = solutionSummary.GetArchSmellsCountObj();

            // Seven architecture keys, ICD through IDS, each taken straight from one property of
            // the count object.
            return "ICD=" + SmellsCountObj.CyclicDep
                + "," + "IUD=" +
                          SmellsCountObj.UnstableDep + "," +
                          "IAI=" + SmellsCountObj.AmbiguousInt +
                          "," + "IGC=" +
                          SmellsCountObj.GodCom + "," +
                          "IFC=" + SmellsCountObj.FeatureCon +
                          "," +
                          "ISF=" + SmellsCountObj.ScatteredFun +
                          "," + "IDS="
                          + SmellsCountObj.DenseStr;
        }

        private string GetDesignSmellsStr(AnalyzedSolutionSummary solutionSummary)
        {
            SummaryDesignSmellsCount DesignSmellsCountObj = solutionSummary.GetDesignSmellsCountObj();
            // Nineteen design-smell keys, DUA through DOH, in a fixed order.
            return "DUA=" + DesignSmellsCountObj.UnnAbCount.ToString() + "," +
                      "DIA=" + DesignSmellsCountObj.ImpAbCount + "," +
                      "DMA=" + DesignSmellsCountObj.MulAbCount + "," +
                      "DTA=" + DesignSmellsCountObj.UnuAbCount + "," +
                      "DDA=" + DesignSmellsCountObj.DupAbCount + "," +
                      "DDE=" + DesignSmellsCountObj.DefEnCount + "," +
                      "DUE=" + DesignSmellsCountObj.UneEnCount + "," +
                      "DBM=" + DesignSmellsCountObj.BroMoCount + "," +
                      "DIM=" + DesignSmellsCountObj.InsMoCount + "," +
                      "DHM=" + DesignSmellsCountObj.HubMoCount + "," +
                      "DCM=" + DesignSmellsCountObj.CycMoCount + "," +
                      "DWH=" + DesignSmellsCountObj.WidHiCount + "," +
                      "DDH=" + DesignSmellsCountObj.DeeHiCount + "," +
                      "DMH=" + DesignSmellsCountObj.MulHiCount + "," +
                      "DCH=" + DesignSmellsCountObj.CycHiCount + "," +
                      "DRH=" + DesignSmellsCountObj.RebHiCount + "," +
                      "DUH=" + DesignSmellsCountObj.UnfHiCount + "," +
                      "DIH=" + DesignSmellsCountObj.MisHiCount +
                      "," +
                      "DOH=" + DesignSmellsCountObj.BroHiCount ;
        }

        private string GetImplSmellsStr(AnalyzedSolutionSummary solutionSummary)
        {
            SummaryImplSmellsCount implSmellsCountObj = solutionSummary.GetImplSmellsCountObj();
            // Eleven implementation-smell keys, ILM through IMD.
            return "ILM=" + implSmellsCountObj.LongMethodCount.ToString() + "," +
                                  "ICM=" + implSmellsCountObj.ComplexMethodCount + "," +
                                  "ILP=" + implSmellsCountObj.LongParamListCount + "," +
                                  "ILI=" + implSmellsCountObj.LongIdentifierCount + "," +
                                  "ILS=" + implSmellsCountObj.LongStatementCount + "," +
                                  "ICC=" + implSmellsCountObj.ComplexCondCount + "," +
                                  "IVC=" + implSmellsCountObj.VirtualCallCount + "," +
                                  "IEC=" + implSmellsCountObj.EmptyCatchCount + "," +
                                  "IMN=" + implSmellsCountObj.MagicNoCount + "," +
                                  "IDC=" + implSmellsCountObj.DuplicateCodeCount + "," +
                                  "IMD=" + implSmellsCountObj.MissingDefCount;
        }

        // Sending Trend List
        public void SendTrendAnalysisSummary(List<TrendAnalysisUnit> trendUnitList, double LOC, TelemetrySource source)
        {
            // MESSAGE TYPE IS TREND
            string SpoolMsg = SpoolerUtils.GetMsgRequiredParts("Trend", MessageType.TREND.ToString(), source.ToString());
            string totalLOC = "LOC=" + LOC.ToString();

            string trendInfo = "";
            // Versions are numbered by list position starting at 1, not by anything stored in the
            // unit.
            int VersionNumber = 1;
            foreach (TrendAnalysisUnit unit in trendUnitList)
            {
                // Every block after the first is preceded by a comma, so two units give
                // "VER=V1,ASI=…,ISRF=…,VER=V2,ASI=…". An empty list leaves trendInfo empty, and
                // the message then ends with "LOC=…,".
                trendInfo = trendInfo + (VersionNumber > 1 ? "," : "") + "VER=" + "V" + VersionNumber + ",";
                trendInfo = trendInfo + "ASI=" + unit.AsmellsIntroduced + "," + "ASR=" + unit.AsmellsRemained + "," +
                            "ASRF=" + unit.AsmellsRemoved + "," + "DSI=" + unit.DsmellsIntroduced + "," +
                            "DSR=" + unit.DsmellsRemained + "," + "DSRF=" + unit.DsmellsRemoved + "," +
                            "ISI=" + unit.IsmellsIntroduced + "," + "ISR=" + unit.IsmellsRemained +
                            "," + "ISRF=" + unit.IsmellsRemoved;
                VersionNumber++;
            }

            SpoolerUtils.sendMessage(SpoolMsg + "," + totalLOC + "," + trendInfo);
        }
    }
}
