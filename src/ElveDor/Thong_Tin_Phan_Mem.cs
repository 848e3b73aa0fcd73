using System.Windows.Forms;

namespace ElveDor
{
    public partial class Thong_Tin_Phan_Mem : Form
    {
        public Thong_Tin_Phan_Mem(string version)
        {
        }
    }
}
