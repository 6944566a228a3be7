// Stands in for GstarCAD's COM type library GcadVbaLib (GstarCAD is the host program and is not
// rebuilt here): the enums the GstarCAD bridge names, with only the members it uses.
namespace GcadVbaLib
{
    public enum GcSelect { gcSelectionSetAll, gcSelectionSetLast, gcSelectionSetWindowPolygon }
    public enum GcRegenType { gcActiveViewport }
    public enum GcExtendOption { gcExtendNone }
    public enum GcMLeaderContentType { acBlockContent }
    public enum GCAD_COLOR { gcRed, gcGreen, gcCyan, gcMagenta }
    public enum GCAD_LWEIGHT { gcLnWt050 }
}
