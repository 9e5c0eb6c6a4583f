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
    }
}
