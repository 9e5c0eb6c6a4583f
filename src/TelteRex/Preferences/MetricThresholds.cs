/*
 * Holds one shared set of metric thresholds. getInstance always returns the same static
 * MetricThresholds, and the DTO it holds starts with the defaults below. Any caller can change
 * those values through the returned reference, and every other caller then sees the change.
 */
namespace TelteRex.Preferences
{
    // The value above which a metric counts as violated, with its default.
    public class MetricThresholdDTO
    {
        public int NOF { get; set; } = 20;
        public int NOM { get; set; } = 30;
        public int NOP { get; set; } = 20;
        /// <summary>
        /// With a default of 0, a single public field already lies above the threshold.
        /// </summary>
        public int NOPF { get; set; } = 0;
        public int NOPM { get; set; } = 20;
        public int CLOC { get; set; } = 1000;
        public int WMC { get; set; } = 100;
        public int MLOC { get; set; } = 100;
        public int CC { get; set; } = 8;
        public int PC { get; set; } = 5;
        public int NC { get; set; } = 10;
        public int DIT { get; set; } = 6;
        /// <summary>
        /// A double, matching the rounded double Lcom in ClassMetricsItem.
        /// </summary>
        public double LCOM { get; set; } = 0.8;
        public int FANIN { get; set; } = 20;
        public int FANOUT { get; set; } = 20;
    }

    public class MetricThresholds
    {
        private static readonly MetricThresholds _instance = new MetricThresholds();
        private MetricThresholdDTO _metricThresholdDTO = new MetricThresholdDTO();

        public static MetricThresholds getInstance()
        {
            return _instance;
        }

        public MetricThresholdDTO getStoredMetricThresholdObject()
        {
            return _metricThresholdDTO;
        }
    }
}
