/*
 * First trend version: Keeper.Keep calls itself inside a try with an empty catch, and
 * Switcher.Pick has a switch without a default label.
 */
namespace Trend
{
    public class Keeper
    {
        public void Keep()
        {
            try
            {
                Keep();
            }
            catch (System.Exception)
            {
            }
        }
    }

    public class Switcher
    {
        public int Pick(int x)
        {
            switch (x)
            {
                case 0:
                    break;
            }
            return x;
        }
    }
}
