/*
 * Twelve element kinds numbered from 0; Other is 5 and is the default for the Vertices
 * constructor.
 */
namespace DataStructure
{
    public enum ElemetType
    {
        Sprinkler,
        Pump,
        Source,
        Reducer,
        Valve,
        Other,
        Riser_UP,
        Riser_DOWN,
        Riser_UP_DOWN,
        Bend,
        PipeTag,
        Control_Alarm_Value
    }
}
