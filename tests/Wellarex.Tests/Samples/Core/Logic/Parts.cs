/*
 * Two pairs of types with no link between the pairs: Engine holds a Wheel and Pump creates a
 * Valve, which gives the namespace an LCC of 1/3.
 */
namespace Core.Parts
{
    public class Engine
    {
        private Wheel _wheel;
    }

    public class Wheel
    {
        public int Size;
        public static int Made;
        public const int Max = 3;
    }

    public class Pump
    {
        public Valve Open()
        {
            return new Valve();
        }
    }

    public class Valve
    {
    }
}
