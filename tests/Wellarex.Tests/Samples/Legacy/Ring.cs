using Core.Shapes;

namespace Legacy
{
    public class Ring : Circle
    {
        public Ring() : base(2)
        {
        }
    }
}
