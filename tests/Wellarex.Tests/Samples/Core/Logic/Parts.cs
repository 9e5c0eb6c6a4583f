namespace Core.Parts
{
    public class Engine
    {
        private Wheel _wheel;
    }

    public class Wheel
    {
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
