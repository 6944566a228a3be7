/*
 * Four length units with implicit values: cm is 0, mm is 1, m is 2 and Inches is 3.
 */
namespace DataStructure
{
    public enum Units
    {
        cm,
        mm,
        m,
        Inches
    }
}
