/*
 * Gives ProjectDataForm a static NLog logger shared across its partial definitions.
 */
using NLog;
using System.Windows.Forms;


namespace LIFEcad
{
    public partial class ProjectDataForm : Form
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
    }
}
