using Bridge;
using DataStructure;

using GcadVbaLib;

using microcad;

using MicroLifeCADCommon;

using System.Runtime.CompilerServices;
using System.Windows.Forms;

using static LifeUtility.LifeUtility;

namespace SynoTro
{
    #region gstarCAD

    #region Интерфейсы
    #region Main
    public partial class commCAD : IBridgeCAD
    {
    }
    #endregion Main
    #endregion Интерфейсы
    #endregion gstarCAD
}
