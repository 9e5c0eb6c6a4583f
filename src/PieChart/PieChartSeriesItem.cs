/*
 * Holds one named integer value, such as a slice of a pie chart; both members can be set after
 * construction.
 */
namespace PieChart
{
    public class PieChartSeriesItem
    {
        public PieChartSeriesItem(string name, int value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public int Value { get; set; }
    }
}
