/*
 * Drives MainForm's manual time grid without showing it. Private members are reached by
 * reflection, key presses go through PreProcessMessage, and cell edits go through the grid's
 * editing control. Every transaction the Recorder raises is collected in sent.
 */
using System.Reflection;
using TimeRecorder.Classes;

namespace TimeRecorder.Tests
{
    public class ManualTimeTests : IDisposable
    {
        /// <summary>
        /// Filled by the Recorder's NewTransaction handler.
        /// </summary>
        private readonly List<Transaction> sent = new List<Transaction>();
        private readonly MainForm form;

        public ManualTimeTests()
        {
            TestEnvironment.Prepare();
            var recorder = new Recorder();
            recorder.NewTransaction += (s, e) => sent.Add(e.Data);
            form = new MainForm(recorder);
            // Adds the first empty row, which both tests edit.
            Call("addEmptyManualTimesRow");
        }

        public void Dispose()
        {
            form.Dispose();
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SpaceAndBibInEitherOrderSendOneTransaction(bool spaceFirst)
        {
            if (spaceFirst) PressSpace();
            // Leaves the edit open, so when space comes second it reaches the editing control
            // rather than the grid.
            TypeBib(0, "12");
            // Space pressed while the bib cell is still being edited stamps the time too.
            if (!spaceFirst) PressSpace();
            // Commits the edit; in either order exactly one transaction must follow.
            Grid.EndEdit();

            var transaction = Assert.Single(sent);
            Assert.Equal("12", transaction.BibTag);
            Assert.Equal(TransactionSourceType.Manual, transaction.TransactionSourceType);
            // Once the row is sent, its bib cell is locked.
            Assert.True(Grid.Rows[0].Cells[1].ReadOnly);
            Assert.Equal("12", Grid.Rows[0].Cells[1].Value);
            // The sent row stays, and one empty row waits for the next time.
            Assert.Equal(2, Grid.Rows.Count);
        }

        [Theory]
        [InlineData("0")]
        [InlineData("abc")]
        public void BibOfZeroOrTextClearsTheBib(string bib)
        {
            // A valid bib is committed first, so the test sees it being cleared by the second
            // entry.
            EnterBib(0, "12");
            EnterBib(0, bib);
            // With the bib cleared, space must send nothing.
            PressSpace();

            Assert.Empty(sent);
            Assert.Null(Grid.Rows[0].Cells[1].Value);
        }

        private DataGridView Grid => (DataGridView)typeof(MainForm).GetField("dtGridManualTimes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        /// <summary>A key press as the message loop hands it to the focused control: WM_KEYDOWN.</summary>
        private void PressSpace()
        {
            var msg = Message.Create(IntPtr.Zero, 0x100, (IntPtr)Keys.Space, IntPtr.Zero);
            ((Control)Grid.EditingControl ?? Grid).PreProcessMessage(ref msg);
        }

        private void TypeBib(int row, string bib)
        {
            // Column 1 is the bib column.
            Grid.CurrentCell = Grid.Rows[row].Cells[1];
            Grid.BeginEdit(true);
            Grid.EditingControl.Text = bib;
        }

        private void EnterBib(int row, string bib)
        {
            TypeBib(row, bib);
            Grid.EndEdit();
        }

        private void Call(string method, params object[] args) =>
            typeof(MainForm).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
    }
}
