using Bridge;
using DataStructure;

using GcadVbaLib;

using System;
using System.Collections;
using System.Runtime.InteropServices;
using Translator;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SynoTro
{
    #region gstarCAD

    #region Интерфейсы
    #region Main
    public partial class commCAD : IBridgeCAD
    {
        /// <summary>
        /// Lets the user pick a block reference in the running GstarCAD session and sets one of its
        /// existing attributes. If no application or active document is found, this throws.
        /// </summary>
        public void SetBlockAttrib(string attribName, string attribVal, string prompt)
        {
            GcadApplication app = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadApplication;
            if (app != null && app.ActiveDocument != null)
            {
                // Brings the GstarCAD window to the front so the user can make the pick.
                Microsoft.VisualBasic.Interaction.AppActivate(app.Caption);
                object j = new object();
                object m = new object();
                try
                {
                    // Any exception during the pick is reported with the same message and ends the
                    // call without changes.
                    app.ActiveDocument.Utility.GetEntity(out j, out m, prompt);
                }
                catch (Exception)
                {
                    Print("Wybrano niewłaściwy obiekt.");
                    return;
                }
                if (j == null)
                    return;
                var obj = (GcadEntity)j;
                // ObjectName is checked before the cast, so only block references reach the
                // attribute code.
                if (obj.ObjectName != "AcDbBlockReference")
                {
                    Print("Wybrano niewłaściwy obiekt.");
                    return;
                }
                GcadBlockReference block = obj as GcadBlockReference;

                Hashtable attribs = GetAllAttribs(block);
                // The attribute must already exist on the block. A missing name leaves the block
                // unchanged rather than adding the attribute.
                if (attribs[attribName] == null)
                {
                    Print("Wybrano niewłaściwy obiekt.");
                    return;
                }
                else
                {
                    attribs[attribName] = attribVal;
                }
                // The whole table, with the one value replaced, is written back to the block.
                SetupAttribs(block, attribs);
            }
            else
                throw new Exception(Trans.T("Nie odnaleziono środowiska CAD"));
        }
    }
    #endregion Main
    #endregion Интерфейсы
    #endregion gstarCAD
}
