using System.Windows.Forms;

namespace ElveDor
{
    public partial class Danh_muc_130 : Form
    {
        public Danh_muc_130()
        {
        }
    }
}
