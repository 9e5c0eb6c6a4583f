/*
 * Abstract base class whose Area has no body and whose Describe has a body that subtypes may
 * override.
 */
namespace Core.Shapes
{
    public abstract class Shape
    {
        public abstract double Area();

        public virtual string Describe()
        {
            return "shape";
        }
    }
}
