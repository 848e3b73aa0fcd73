using System.Windows.Forms;

namespace ElveDor
{
    public partial class Danh_Muc : Form
    {
        public Danh_Muc()
        {
        }
    }
}
