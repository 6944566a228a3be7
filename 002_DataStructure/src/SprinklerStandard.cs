/*
 * Three sprinkler standards, numbered 0 to 2 in declaration order.
 */
namespace DataStructure
{
    public enum SprinklerStandard
    {
        PN_EN_12845,
        NFPA_13,
        VdS
    }

}
