using DataStructure;
using Bridge;
using BricscadDb;
using BricscadApp;
using System.Windows.Forms;


namespace LifeCADBricscad17x64
{
    public partial class commCAD : IBridgeCAD
    {
    }
}
