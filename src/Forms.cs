// The tool's five windows, which are not part of this library: plain Forms that stand in for them.
// UserSettings uses only their Visible, Location, Size and WindowState, and the example shows its picture in frm_Main.
using System.Windows.Forms;

namespace SH_Image_Toolbox
{
    public class frm_Main : Form
    {
    }
    public class frm_Common_Files : Form
    {
    }
    public class frm_DataWindow : Form
    {
    }
    public class frm_ItemViewer : Form
    {
    }
    public class Frm_AdWindow : Form
    {
    }
}
