/*
 * Pairs a solution path with the version label its analysis results carry.
 */
namespace TelteRex.TrendAnalysis {
    public class SelectedSolution {
        public string Path { set; get; }
        public string Version { set; get; }  
    }
}
