/*
 * Four insert modes declared on one line, numbered 0 to 3 in order.
 */
namespace DataStructure
{
    public enum InsertAutoMode { MoveTheWholeGroup, CompactEvenly, CompactTheWallSprinklers, MaximumDistanceAccordingToTheNorm };
    
}
