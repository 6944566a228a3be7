/*
 * Two building kinds with implicit values: New is 0, Existing is 1.
 */
namespace DataStructure
{
    public enum BuildingType
    {
        New,
        Existing
    }

}
