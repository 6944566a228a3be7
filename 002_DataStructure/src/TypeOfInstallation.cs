/*
 * Two installation kinds with implicit values: Dry is 0, Wet is 1.
 */
namespace DataStructure
{
    public enum TypeOfInstallation
    {
        Dry,
        Wet
    }
}
