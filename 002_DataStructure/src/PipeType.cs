/*
 * Three pipe kinds; Other, with value 2, is what every new vertex starts with.
 */
namespace DataStructure
{
    public enum PipeType
    {
        Collectors,
        Distribution,
        Other
    }
}
