/*
 * Empty class that holds only a parameterless constructor.
 */
using SolveRio.Helper.HelperInterface;

namespace SolveRio
{
    public class MyClass
    {
        public MyClass()
        {
        }
    }
}
