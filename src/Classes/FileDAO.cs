/*
 * Keeps an append-only journal of transactions in "transactions.data" in the application data
 * folder. Callers on any thread enqueue new and completed transactions. A background loop started
 * by Start wakes on each signal, or after ten seconds, and appends each new transaction as a JSON
 * object line and each completed one as a JSON string line holding its UUID. Load replays the file
 * to return the transactions not yet marked done. Initialize must run first, since it sets the
 * folder the other methods use.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;


using log4net;

using Microsoft.Win32;
using TimeRecorder.Properties;
using System.Text.Json;

namespace TimeRecorder.Classes
{
	internal class FileDAO
	{
		private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		public static FileDAO Instance { get; } = new FileDAO();
		private string appDataDirectory;

		private const string TRANSACTIONS_FILE = "transactions.data";

		/// <summary>
		/// Auto-reset: several Set calls made before the loop waits wake it once, which is enough
		/// because each pass drains both queues.
		/// </summary>
		private AutoResetEvent TransactionWaiter = new AutoResetEvent(false);
		private ConcurrentQueue<Transaction> UnhandledTransactions = new ConcurrentQueue<Transaction>();
		private ConcurrentQueue<Transaction> DoneTransactions = new ConcurrentQueue<Transaction>();

		private FileDAO()
		{ 
		}

		public void Initialize()
		{
			appDataDirectory = Settings.Default.ApplicationDataFolder;
			if (!Directory.Exists(appDataDirectory))
			{
				Directory.CreateDirectory(appDataDirectory);
			}
		}

		public void Start()
        {
            Task.Factory.StartNew(() =>
            {
                Run();
            });
        }

		public void AddTransaction(Transaction transaction)
		{
			UnhandledTransactions.Enqueue(transaction);
			TransactionWaiter.Set();
		}

		public void TransactionDone(Transaction transaction)
		{
			DoneTransactions.Enqueue(transaction);
			TransactionWaiter.Set();
		}

		private void Run()
		{
			while (true)
			{
				try
				{
					// The WaitOne result is ignored, so a timeout just runs a pass that may write
					// nothing.
					TransactionWaiter.WaitOne(10 * 1000);

					using (var fileStream = new StreamWriter(Path.Combine(appDataDirectory, TRANSACTIONS_FILE), true))
					{
						// New transactions are written before completions in the same pass, so a
						// transaction added and done together still has its object line ahead of
						// its UUID line.
						while (UnhandledTransactions.TryDequeue(out Transaction i))
						{
							fileStream.WriteLine(JsonSerializer.Serialize(i));
                        }
                        while (DoneTransactions.TryDequeue(out Transaction i))
                        {
							fileStream.WriteLine(JsonSerializer.Serialize(i.UUID));
                        }
                    }
                } catch (Exception ex)
				{
					logger.Error(ex);
					// Waits 5 to 9 seconds before the next pass: Next() % 5 gives 0 to 4 extra
					// seconds.
					Thread.Sleep(5000 + (new Random().Next() % 5)*1000);
				}
			}
		}

		internal List<Transaction> Load()
		{
			var data = new Dictionary<String, Transaction>();

			if (File.Exists(Path.Combine(appDataDirectory, TRANSACTIONS_FILE)))
			{
				foreach (var line in File.ReadAllLines(Path.Combine(appDataDirectory, TRANSACTIONS_FILE)))
				{
					// A line starting with a quote is a serialized UUID marking an earlier
					// transaction as done; an unknown UUID removes nothing.
					if (line.StartsWith("\""))
					{
						var uuid = JsonSerializer.Deserialize<string>(line);
						data.Remove(uuid);
					} 
					else
					{
						var transaction = JsonSerializer.Deserialize<Transaction>(line);
						// Add throws when the same UUID appears in two object lines, which fails
						// the whole load.
						data.Add(transaction.UUID.ToString(), transaction);
					}
                }
            }

			return data.Values.ToList();
		}

		internal void Clear()
		{
			File.Delete(Path.Combine(appDataDirectory, TRANSACTIONS_FILE));
		}
    }
}
