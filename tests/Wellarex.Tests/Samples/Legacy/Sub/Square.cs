/*
 * Second subtype of Shape, kept in a subfolder of the old-style project. Its Area depends on
 * Core.Logic.Calculator, and its Report repeats Ring.Report exactly.
 */
using Core.Logic;
using Core.Shapes;

namespace Legacy.Sub
{
    public class Square : Shape
    {
        public override double Area()
        {
            return new Calculator().Square(1);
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
