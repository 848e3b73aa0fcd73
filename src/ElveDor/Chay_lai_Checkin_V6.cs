using System.Windows.Forms;

namespace ElveDor
{
    public partial class Chay_lai_Checkin_V6 : Form
    {
        public Chay_lai_Checkin_V6(string connectionString)
        {
        }
    }
}
