/*
 * Declares an empty internal class that has no fields or methods.
 */
namespace LIFEcad
{
    class ComboItems
    {
    }
}
