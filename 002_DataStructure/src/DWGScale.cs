/*
 * Values follow declaration order, not size: _100 is 0, _50 is 1, _200 is 2.
 */
namespace DataStructure
{
    public enum DWGScale
    {
        _100,
        _50,
        _200
    }

}
