/*
 * Fans transactions out to one StreamManagerConnection per device ID and to the file journal.
 * AddTransaction raises NewTransaction, journals the transaction, then hands it to that device's
 * connection, created on first use. A Disconnected transaction drops that connection afterwards.
 * When a connection reports an upload, the transaction is marked as synced, its completion is
 * journaled and Uploaded is raised. Connection state changes are passed straight through, and the
 * journal is exposed for loading and clearing old times.
 */
using System;
using System.Collections.Generic;

namespace TimeRecorder.Classes
{
	public class Recorder
	{
        public event EventHandler<TEventArgs<Transaction>> NewTransaction;
		public event EventHandler<TEventArgs<Transaction>> Uploaded;
		public event EventHandler<TEventArgs<bool>> ConnectionChanged;

		/// <summary>
		/// Keyed by device ID and guarded by locking the dictionary itself; each stored connection
		/// has this class's two handlers attached.
		/// </summary>
		private Dictionary<String, StreamManagerConnection> connections = new Dictionary<String, StreamManagerConnection>();

        public Recorder()
		{ 
		}

		StreamManagerConnection GetConnection(String deviceId)
		{
			lock (connections)
			{
				if (!connections.ContainsKey(deviceId))
				{
					// Every device gets a connection to the same primary host and port from
					// settings; only the key differs.
					connections[deviceId] = new StreamManagerConnection(Properties.Settings.Default.PrimarySmsHostname, Properties.Settings.Default.PrimarySmsPort);
					connections[deviceId].Uploaded += primaryStreamManager_Uploaded;
					connections[deviceId].ConnectionChanged += PrimaryStreamManager_ConnectionChanged;
				}

				return connections[deviceId];
			}
		}

		void RemoveConnection(String deviceId)
		{
			lock (connections)
			{
				if (connections.ContainsKey(deviceId))
				{
					// Handlers are detached first so events from the dropped connection no longer
					// reach this Recorder.
					connections[deviceId].Uploaded -= primaryStreamManager_Uploaded;
					connections[deviceId].ConnectionChanged -= PrimaryStreamManager_ConnectionChanged;
                    connections.Remove(deviceId);
				}
			}
		}

		public void Start(string deviceId)
		{
            GetConnection(deviceId)
                .AddTransaction(Util.Instance.GetMKConnectTransaction());
		}

		public void SettingsChanged()
		{
			lock (connections)
			{
                foreach (var connection in connections.Values)
                {
                    // Only existing connections are updated here; new ones read the current
                    // settings when created.
                    connection.SettingsChanged(Properties.Settings.Default.PrimarySmsHostname, Properties.Settings.Default.PrimarySmsPort);
                }
            }
		}

		private void PrimaryStreamManager_ConnectionChanged(object sender, TEventArgs<bool> e)
		{
			ConnectionChanged?.Invoke(sender, e);
		}

		public void AddTransaction(Transaction transaction)
		{
			if (NewTransaction != null)
				NewTransaction(this, new TEventArgs<Transaction>(transaction));

			// Journaled before it is handed on, so its line comes before its completion marker.
			FileDAO.Instance.AddTransaction(transaction);

			GetConnection(transaction.DeviceID)
				.AddTransaction(transaction);

			// Remove connection if the disconnect happens
			if (transaction.EventType == EventType.Disconnected)
			{
				// Runs after the Disconnected transaction was handed over, so that transaction
				// still goes out through the connection.
				RemoveConnection(transaction.DeviceID);
            }
		}

		private void primaryStreamManager_Uploaded(object sender, TEventArgs<Transaction> e)
		{
            // Marked as synced before its completion is journaled and before subscribers see it.
            e.Data.SyncedPrimary = true;
            FileDAO.Instance.TransactionDone(e.Data);
            if (Uploaded != null)
				Uploaded(sender, e);
		}

		internal List<Transaction> LoadOldTimes()
		{
			return FileDAO.Instance.Load();
		}

		internal void ClearOldTimes()
		{
			FileDAO.Instance.Clear();
		}
	}
}
