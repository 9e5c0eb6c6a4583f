/*
 * Totals implementation-smell occurrences across a list of analyzed project summaries, one total
 * per smell kind. The constructor only stores the list, and every count property stays 0 until
 * ComputeSmellCount runs. ComputeSmellCount fills all eleven properties by calling one private
 * counter for each. Each counter walks every project summary, keeps the smells whose SmellName
 * exactly matches its literal (case-sensitive), and adds up the matches. A smell whose name
 * matches none of the eleven literals is counted nowhere.
 */
using TelteRex.ImplSmellsNS;
using System.Collections.Generic;
using System.Linq;

namespace TelteRex {
    class SummaryImplSmellsCount {
        public int LongMethodCount { get; private set; }
        public int ComplexMethodCount { get; private set; }
        public int LongParamListCount { get; private set; }
        public int LongIdentifierCount { get; private set; }
        public int LongStatementCount { get; private set; }
        public int ComplexCondCount { get; private set; }
        public int VirtualCallCount { get; private set; }
        public int EmptyCatchCount { get; private set; }
        public int MagicNoCount { get; private set; }
        public int DuplicateCodeCount { get; private set; }
        public int MissingDefCount { get; private set; }
        /// <summary>
        /// Holds the caller's list itself rather than a copy, so projects added or removed after
        /// construction are included in the next ComputeSmellCount call.
        /// </summary>
        List<AnalyzedProjectSummary> _prjSummaryList;

        public SummaryImplSmellsCount(List<AnalyzedProjectSummary> prjSummaryList) {
            _prjSummaryList = prjSummaryList;
        }

        /// <summary>
        /// Recomputes all totals from scratch on each call and reassigns every property, so calling
        /// it again after the list changes gives fresh figures rather than adding to old ones. It
        /// makes eleven full passes over the list, one per smell kind, and calls GetImplSmellsList
        /// in each pass.
        /// </summary>
        internal void ComputeSmellCount() {
            LongMethodCount             = GetLongMethodCount();
            ComplexMethodCount          = GetComplexMethodCount();
            LongParamListCount          = GetLongParamListCount();
            LongIdentifierCount         = GetLongIdentifierCount();
            LongStatementCount          = GetLongStatementCount();
            ComplexCondCount            = GetComplexCondCount();
            VirtualCallCount            = GetVirtualCallCount();
            EmptyCatchCount             = GetEmptyCatchCount();
            MagicNoCount                = GetMagicNoCount();
            DuplicateCodeCount          = GetDuplicateCodeCount();
            MissingDefCount             = GetMissingDefCount();
        }

        /// <summary>
        /// Sums matches over all projects: summaries holding 3 and 2 smells named exactly "Long
        /// Method" give 5, while a name differing in case or spacing is not counted. An empty
        /// project list gives 0.
        /// </summary>
        private int GetLongMethodCount() {
            var cnt = 0;
            foreach(var aps in _prjSummaryList) {
                var l = aps.GetImplSmellsList()
                            .Where(smell => smell.SmellName.Equals("Long Method"));
                // Count() enumerates the deferred Where query here, so the filter runs once per
                // project at this point.
                cnt += l.Count();
            }
            return cnt;
        }

        private int GetComplexMethodCount() {
            var cnt = 0;
            foreach (var aps in _prjSummaryList) {
                var l = aps.GetImplSmellsList()
                            .Where(smell => smell.SmellName.Equals("Complex Method"));
                cnt += l.Count();
            }
            return cnt;
        }

        private int GetLongParamListCount() {
            var cnt = 0;
            foreach (var aps in _prjSummaryList) {
                var l = aps.GetImplSmellsList()
                            .Where(smell => smell.SmellName.Equals("Long Parameter List"));
                cnt += l.Count();
            }
            return cnt;
        }

        private int GetLongIdentifierCount() {
            var cnt = 0;
            foreach (var aps in _prjSummaryList) {
                var l = aps.GetImplSmellsList()
                            .Where(smell => smell.SmellName.Equals("Long Identifier"));
                cnt += l.Count();
            }
            return cnt;
        }

        private int GetLongStatementCount() {
            var cnt = 0;
            foreach (var aps in _prjSummaryList) {
                var l = aps.GetImplSmellsList()
                            .Where(smell => smell.SmellName.Equals("Long Statement"));
                cnt += l.Count();
            }
            return cnt;
        }

        private int GetComplexCondCount() {
            var cnt = 0;
            foreach (var aps in _prjSummaryList)
            {
                var l = aps.GetImplSmellsList()
                            .Where(smell => smell.SmellName.Equals("Complex Conditional"));
                cnt += l.Count();
            }
            return cnt;
        }

        private int GetVirtualCallCount() {
            var cnt = 0;
            foreach (var aps in _prjSummaryList)
            {
                var l = aps.GetImplSmellsList()
                            .Where(smell => smell.SmellName.Equals("Virtual Method Call from Constructor"));
                cnt += l.Count();
            }
            return cnt;
        }

        private int GetEmptyCatchCount() {
            var cnt = 0;
            foreach (var aps in _prjSummaryList)
            {
                var l = aps.GetImplSmellsList()
                            .Where(smell => smell.SmellName.Equals("Empty Catch Block"));
                cnt += l.Count();
            }
            return cnt;
        }

        private int GetMagicNoCount() {
            var cnt = 0;
            foreach (var aps in _prjSummaryList)
            {
                var l = aps.GetImplSmellsList()
                            .Where(smell => smell.SmellName.Equals("Magic Number"));
                cnt += l.Count();
            }
            return cnt;
        }

        private int GetDuplicateCodeCount() {
            var cnt = 0;
            foreach(var aps in _prjSummaryList) {
                var l = aps.GetImplSmellsList()
                            .Where(smell => smell.SmellName.Equals("Duplicate Code"));
                cnt += l.Count();
            }
            return cnt;
        }
        private int GetMissingDefCount() {
            var cnt = 0;
            foreach(var aps in _prjSummaryList) {
                var l = aps.GetImplSmellsList()
                            .Where(smell => smell.SmellName.Equals("Missing Default"));
                cnt += l.Count();
            }
            return cnt;
        }
    }
}
