/*
 * Overrides both members of Shape: Area calls Calculator.Square, and Describe replaces the
 * inherited body with a throw that the constructor reaches.
 */
using Core.Logic;

namespace Core.Shapes
{
    public class Circle : Shape
    {
        private double _radius;

        public Circle(double radius)
        {
            _radius = radius;
            Describe();
        }

        public override double Area()
        {
            return new Calculator().Square(_radius) * 3.14;
        }

        public override string Describe()
        {
            throw new System.NotSupportedException();
        }
    }
}
