/*
 * Lets the user add one line per Ubidium box by IP address. Each valid address becomes a
 * UbidiumActiveBoxLine in the top-down panel, wired to the transaction callback given to the form.
 * The line's remove event takes it out of the panel and disposes it.
 */
using System.Net;
using TimeRecorder.Classes;

namespace TimeRecorder.Ubidium.Form
{
    public partial class UbidiumForm : System.Windows.Forms.Form
    {
        private readonly Action<Transaction> newTransaction;

        public UbidiumForm(Action<Transaction> newTransaction)
        {
            InitializeComponent();
            this.newTransaction = newTransaction;
        }

        private void addBtn_Click(object sender, EventArgs e)
        {
            // The text is trimmed before parsing, so surrounding spaces are accepted.
            if (!IPAddress.TryParse(ipTxt.Text.Trim(), out var ip))
            {
                MessageBox.Show($"'{ipTxt.Text}' is not an IP address.", "Ubidium", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            var line = new UbidiumActiveBoxLine();
            line.Initialize(ip, newTransaction);
            line.removeBtnClicked += (s, args) =>
            {
                boxesPnl.Controls.Remove(line);
                line.Dispose();
            };
            boxesPnl.Controls.Add(line);
            ipTxt.Clear();
        }
    }
}
