/*
 * Hosts a panel of EmitBox controls, each bound to its own EmitSettings and sharing one
 * EmitController. The Add button creates a box whose callbacks test the link, start reading and
 * send clock, code, status, clear and spool commands through the controller for that box's
 * settings. Each message from the readers is converted by Util.Instance.EmitMessageToTransaction,
 * and a non-null result goes to the transaction callback given to the constructor. Clear stops and
 * disposes every box.
 */
using Common.Timing.Emit;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TimeRecorder.Classes;

namespace TimeRecorder.Emit
{
    public partial class EmitForm : Form
    {
        private readonly Action<Transaction> addTransaction;
        private EmitController emitController;

        public EmitForm(Action<Transaction> addTransaction)
        {
            InitializeComponent();
            this.addTransaction = addTransaction;
            emitController = new EmitController(messageReceived);
        }

        /// <summary>
        /// Called on the reading task's thread, not the UI thread; it only converts and forwards.
        /// </summary>
        private void messageReceived(EmitMessage message)
        {
            var transaction = Util.Instance.EmitMessageToTransaction(message);
            if (transaction != null) 
            {
                addTransaction(transaction);
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // A new settings object per box; since the controller keys connections by this
            // instance, each box has its own connection.
            var settings = new EmitSettings();
            var emitBox = new EmitBox(settings,
                () =>
                {
                    return emitController.TestConnection(settings);
                },
                (cancelationToken, callback) =>
                {
                    // The returned task is not awaited; the box's callback learns that reading
                    // ended from the final null message.
                    emitController.StartReading(cancelationToken, settings, callback);
                },
                () =>
                {
                    emitController.SetTime(settings);
                },
                (code) =>
                {
                    emitController.SetCode(settings, code);
                },
                () =>
                {
                    emitController.GetStatus(settings);
                },
                () =>
                {
                    emitController.NewRace(settings);
                },
                () => 
                {
                    emitController.Spool(settings);
                });
            emitBox.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Controls.Add(emitBox);
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            // Boxes are collected first because removing controls while enumerating the collection
            // would change it.
            var toRemove = new List<EmitBox>();
            foreach (var control in tableLayoutPanel1.Controls)
            {
                var emitBox = control as EmitBox;
                if (emitBox != null)
                {
                    emitBox.Stop();
                    toRemove.Add(emitBox);
                }
            }
            foreach (var emitBox in toRemove)
            {
                this.tableLayoutPanel1.Controls.Remove(emitBox);
                emitBox.Dispose();
            }
        }
    }
}
