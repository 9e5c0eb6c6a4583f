/*
 * Legacy subtype of Circle from the other project, which gives a two-level hierarchy; its Report
 * body matches Legacy.Sub.Square.Report line for line.
 */
using Core.Shapes;

namespace Legacy
{
    public class Ring : Circle
    {
        private Shape _inner;

        public Ring() : base(2)
        {
        }

        public string Report(int count)
        {
            string text = "report";
            for (int i = 0; i < count; i++)
                text += i;
            text = text.Trim();
            text = text.ToUpper();
            return text;
        }
    }
}
