/*
 * Keeps the state of one analysis session: the loaded projects, their analysis results,
 * trend-analysis units, licence and restriction flags, and batch-mode settings.
 * ClearCurrentSession unloads every source model and empties the result lists so a new solution
 * can be loaded. The hotspot helpers total the scores and then flag the leading classes until a
 * fixed share of that total is covered. GetAnalyzedPrjListToShow builds a cached, filtered view
 * that hides referenced projects.
 */
using System.Collections.Generic;
using System.Management;
using TelteRex.Licensing;
using TelteRex.TrendAnalysis;
using SourceModel;

namespace TelteRex
{
    public class AppManager
    {

        /// <summary>
        /// Share of the total hotspot score, in percent, that MarkHotspots tries to cover.
        /// </summary>
        private const int TargetPercentage = 20;

        private List<AnalyzedProject> _analyzedPrjListToShow;
        public List<TrendAnalysisUnit> ProjectsTrendAnalysis;

        public LicenseType LicenseType { get; set; }

        public string SolutionName { get; set; }

        public List<SM_Project> CurrentProjects { get; set; }

        public List<AnalyzedProject> AnalyzedPrjList { get; set; }

        public bool IsRestrictedFunctionality { get; set; }

        public double TotalLOC { get; set; }

        public AppManager()
        {
            CurrentProjects = null;
        }

        /// <summary>
        /// AnalyzedPrjList is cleared but kept, while the cached display list and the trend data
        /// are dropped. CurrentProjects keeps its references after their models are unloaded.
        /// </summary>
        public void ClearCurrentSession()
        {
            UnloadAllProjects();

            if (AnalyzedPrjList != null)
                AnalyzedPrjList.Clear();

            if (_analyzedPrjListToShow != null)
            {
                _analyzedPrjListToShow.Clear();
                _analyzedPrjListToShow = null;
            }

            if(ProjectsTrendAnalysis != null)
            {
                foreach (TrendAnalysisUnit item in ProjectsTrendAnalysis)
                {
                    if(item.AnalyzedProjectList != null)
                        item.AnalyzedProjectList.Clear();
                    if(item.ProjectList != null)
                    {
                        foreach (var prj in item.ProjectList)
                        {
                            prj.UnloadProject();
                        }
                    }
                    if(item.IsmellsList != null)
                        item.IsmellsList.Clear();
                    if(item.DsmellsList != null)
                        item.DsmellsList.Clear();
                }

                ProjectsTrendAnalysis = null;
            }
        }

        void UnloadAllProjects()
        {
            if(CurrentProjects != null)
            {
                foreach (SM_Project item in CurrentProjects)
                {
                    item.UnloadProject();
                }
            }
        }

        public int GetTotalHotspotScore(List<HotspotItem> hotspotsList)
        {
            int totalScore = 0;

            foreach (HotspotItem item in hotspotsList)
            {
                totalScore += item.HotspotScore;
            }

            return totalScore;
        }

        /// <summary>
        /// Flags items in list order until the running score reaches 20% of the total, truncated.
        /// The item that crosses the target is flagged too. Example: total 50 gives target 10; with
        /// scores 6, 5 and 4, the first two are flagged (current 6, then 11), and the loop stops
        /// before 4. A total under 5 gives target 0, so nothing is flagged. The caller's ordering
        /// decides which items count as hotspots.
        /// </summary>
        public void MarkHotspots(List<HotspotItem> hotspotsList, int totalScore)
        {
            int currentScore = 0;
            int targetScore = (int)((totalScore * (double)TargetPercentage) / 100.0);

            foreach (HotspotItem item in hotspotsList)
            {
                if (targetScore <= currentScore)
                    break;

                currentScore += item.HotspotScore;
                item.IsHotspot = true;
            }
        }

        public bool IsBatchAnalysisMode { get; set; }

        public string BatchFile { get; set; }

        /// <summary>
        /// The filtered list is built once and returned on later calls until ClearCurrentSession
        /// nulls it, so later changes to AnalyzedPrjList are not reflected. Empty results are not
        /// cached.
        /// </summary>
        public List<AnalyzedProject> GetAnalyzedPrjListToShow()
        {
            if (_analyzedPrjListToShow != null)
                return _analyzedPrjListToShow;

            if (AnalyzedPrjList == null)
                return new List<AnalyzedProject>();

            if (AnalyzedPrjList.Count == 0)
                return new List<AnalyzedProject>();

            _analyzedPrjListToShow = new List<AnalyzedProject>();

            foreach (AnalyzedProject item in AnalyzedPrjList)
            {
                if (!item.GetProject().IsReferencedProject)
                    _analyzedPrjListToShow.Add(item);
            }

            return _analyzedPrjListToShow;
        }
    }
}
