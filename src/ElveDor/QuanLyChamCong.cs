using System.Windows.Forms;

namespace ElveDor
{
    public partial class QuanLyChamCong : Form
    {
        public QuanLyChamCong()
        {
        }
    }
}
