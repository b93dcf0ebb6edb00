/*
 * Empty public class with only a parameterless constructor and no state.
 */
namespace Cyvodor
{
    public class MyClass
    {
        public MyClass()
        {
        }
    }
}
