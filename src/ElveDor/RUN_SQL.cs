using System.Windows.Forms;

namespace ElveDor
{
    public partial class RUN_SQL : Form
    {
        public RUN_SQL()
        {
        }
    }
}
