/*
 * Sample class with known metric values: Square has no branch at all, and Evaluate packs one of
 * each branch kind together with an empty catch, a switch with no default and several literals.
 * Classify tests a Shape with is and typeof, which gives Core.Logic its dependency on Core.Shapes.
 */
using Core.Shapes;

namespace Core.Logic
{
    public class Calculator
    {
        public double Square(double x)
        {
            return x * x;
        }

        public int Evaluate(int[] values, string text)
        {
            // Because it is a const, 99 does not count as a magic number.
            const int Limit = 99;
            int total = 0;
            if (values.Length > 0 && text != null || total < -1)
                total = 1;
            for (int i = 0; i < values.Length; i++)
                total += values[i];
            foreach (int v in values)
                total -= v;
            while (total > Limit)
                total--;
            do
            {
                total++;
            } while (total < 0);
            switch (total)
            {
                case 1:
                    total = total * 42;
                    break;
                // Unlike case 1, the label 2 is not among the excluded values 0, 1 and -1.
                case 2:
                    break;
            }
            try
            {
                total = (text ?? "").Length;
            }
            catch (System.Exception)
            {
            }
            return total > 0 ? total : 0;
        }

        public string Classify(Shape shape)
        {
            if (shape is Circle)
                return "circle";
            if (shape.GetType() == typeof(Shape))
                return "shape";
            return shape.Describe();
        }
    }
}
