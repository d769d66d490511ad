/*
 * Keeps a gRPC connection to one timing box alive and turns its passing stream into transactions.
 * doInit opens a status stream and a passing stream, starts a reader for each and asks for status
 * pushes; if the first to finish failed, it closes and retries after statusInterval, otherwise it
 * requests passings and starts WatchDog. The readers and WatchDog share cancellationTokenSource,
 * which doClose cancels before draining the tasks and clearing the fields. Callbacks run on
 * background threads.
 */
using Common;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Grpc.Net.Client;
using PelvaNor.Ubidium;

namespace TimeRecorder.Ubidium
{
    internal class UbidiumHandler
    {
        private readonly Action<string> updateStatusText;
        private readonly Action<Classes.Transaction> newTransaction;

        private AsyncDuplexStreamingCall<StatusRequest, StatusResponse> statusStream;
        private AsyncDuplexStreamingCall<PassingRequest, PassingResponse> passingStream;

        private CancellationTokenSource cancellationTokenSource;
        private Task passingTask;
        private Task statusTask;
        private Task watchDogTask;
        private Task reconnectTask;

        /// <summary>
        /// Zero means no passing seen yet; otherwise requestPassings resumes from this id after a
        /// reconnect, because this field survives doClose.
        /// </summary>
        private ulong lastPassingId = 0;
        /// <summary>
        /// Starts at MinValue, so if no status ever arrives the first WatchDog check already
        /// exceeds the limit.
        /// </summary>
        private DateTime lastStatusTime = DateTime.MinValue;

        private string deviceID;
        private string ubidiumIp;

        /// <summary>
        /// Serves as the status push period, the reconnect delay and the WatchDog poll; the silence
        /// limit is twice this.
        /// </summary>
        private TimeSpan statusInterval = TimeSpan.FromSeconds(10);
        private CancellationTokenSource retryCancellationTokenSource;

        public UbidiumHandler(string ubidiumIp, Action<string> statusUpdater, Action<Classes.Transaction> newTransaction)
        {
            this.updateStatusText = statusUpdater;
            this.newTransaction = newTransaction;
            this.ubidiumIp = ubidiumIp;

            doInit();
        }

        public async Task Close()
        {
            updateStatusText("Disconnecting... ");
            await doClose();
        }

        private void doInit()
        {
            // The local copy keeps pointing at this attempt's source after doClose nulls the field
            // or a later doInit replaces it.
            var cancellation = cancellationTokenSource = new CancellationTokenSource();

            // The async lambda is started but not awaited, so the constructor returns at once
            // while connecting continues in the background.
            Task.Factory.StartNew(async () =>
            {
                updateStatusText("Connecting... ");

                // Hack to ignore the fact that the certificate is self-signed
                var handler = new HttpClientHandler();
                handler.ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator;

                var client = new TimingSystem.TimingSystemClient(GrpcChannel.ForAddress("https://" + ubidiumIp, new GrpcChannelOptions
                {
                    HttpHandler = handler,
                }));

                statusStream = client.OpenStatusStream();
                passingStream = client.OpenPassingStream();

                passingTask = Task.Run(passingHandler);
                statusTask = Task.Run(statusHandler);

                var requestStatusMessagesTask = requestStatusMessages();

                // WhenAny returns whichever of the two readers or the first status write finishes
                // first; a fault there is taken as the box being unreachable.
                var canWeConnectToBoxTask = await Task.WhenAny(passingTask, statusTask, requestStatusMessagesTask);
                // If Close ran meanwhile, stop without reporting or scheduling a reconnect.
                if (cancellation.IsCancellationRequested)
                {
                    return;
                }

                if (canWeConnectToBoxTask.Exception is not null)
                {
                    updateStatusText($"Could not connect to {ubidiumIp}. Check that the IP is correct (use either wifi or ethernet IP from the display) and that the box is in the same network as the computer. Attempting to reconnect in {statusInterval.TotalSeconds} seconds...");

                    // doClose cancels any earlier retry source, so it must run before
                    // StartReconnectTask creates the new one; the reverse order would cancel the
                    // fresh retry.
                    await doClose();
                    StartReconnectTask();
                    return;
                }

                await requestPassings();

                updateStatusText("Connected");

                watchDogTask = Task.Run(WatchDog);
            }, cancellationTokenSource.Token);
        }

        private void StartReconnectTask()
        {
            retryCancellationTokenSource = new CancellationTokenSource();

            reconnectTask = Task.Run(async () =>
            {
                await Task.Delay(statusInterval);
                if (retryCancellationTokenSource is null || retryCancellationTokenSource.IsCancellationRequested)
                {
                    return;
                }

                doInit();
                return;
            }, retryCancellationTokenSource.Token);
        }

        private async Task WatchDog()
        {
            while (cancellationTokenSource is not null && !cancellationTokenSource.Token.IsCancellationRequested)
            {
                // If we haven't heard from the box in twice the status interval, reconnect
                await Task.Delay(statusInterval, cancellationTokenSource.Token);

                // With a 10 second interval the limit is 20 seconds: a last status at 0 s and a
                // check at 25 s gives 25 > 20, so the connection is rebuilt.
                if ((DateTime.Now - lastStatusTime) > TimeSpan.FromTicks(statusInterval.Ticks * 2))
                {
                    updateStatusText($"No status messages for {TimeSpan.FromTicks(statusInterval.Ticks * 2).TotalSeconds} seconds. Disconnecting...");

                    await doClose();

                    updateStatusText("Reconnecting...");
                    // A successful doInit starts a new WatchDog, so this loop returns instead of
                    // continuing.
                    doInit();
                    return;
                }
            }
        }

        private async Task requestPassings()
        {
            var cmd = new CmdGetPassings();
            cmd.EndRef = CmdGetPassings.Types.EndReference.UntilStopped;

            // After a reconnect the box continues from the last delivered id; with none yet it
            // replays from the start of its current file.
            if (lastPassingId > 0)
            {
                cmd.Id = lastPassingId;
            }
            else
            {
                cmd.StartRef = CmdGetPassings.Types.StartReference.BeginningOfCurrentFile;
            }

            await passingStream.RequestStream.WriteAsync(new PassingRequest { Get = cmd });
        }

        private async Task requestStatusMessages()
        {
            // Continue with PushTime asks the box to keep pushing status every statusInterval,
            // which feeds lastStatusTime for WatchDog.
            await statusStream.RequestStream.WriteAsync(new StatusRequest { Get = new CmdGetStatus { Continue = true, PushTime = Duration.FromTimeSpan(statusInterval) } });
        }

        private async Task passingHandler()
        {
            while (!cancellationTokenSource.Token.IsCancellationRequested)
            {
                // MoveNext returns false when the server ends the stream; cancellation is checked
                // again so a message arriving during shutdown is dropped.
                if (!await passingStream.ResponseStream.MoveNext(cancellationTokenSource.Token) || cancellationTokenSource.Token.IsCancellationRequested)
                {
                    break;
                }

                var response = passingStream.ResponseStream.Current;

                ParseDeviceId(passingStream);

                // Handle parsing
                lastPassingId = response.Passing.Id;
                updateStatusText($"{deviceID} - {response.Passing.Transponder.Id} - {response.Passing.Time.Utc.ToDateTime().ToString("HH:mm:ss.fff")}");
                this.newTransaction(Classes.Util.Instance.UbidiumPassToTransaction(response, deviceID));
            }
        }

        private async Task statusHandler()
        {
            while (!cancellationTokenSource.Token.IsCancellationRequested)
            {
                if (!await statusStream.ResponseStream.MoveNext(cancellationTokenSource.Token) || cancellationTokenSource.Token.IsCancellationRequested)
                {
                    break;
                }

                lastStatusTime = DateTime.Now;

                ParseDeviceId(statusStream);
            }
        }

        /// <summary>
        /// Only the first response on either stream sets deviceID, read from the device-id response
        /// header; later calls return at once.
        /// </summary>
        private void ParseDeviceId<T1, T2>(AsyncDuplexStreamingCall<T1, T2> stream)
        {
            if (!String.IsNullOrEmpty(deviceID))
            {
                return;
            }

            deviceID = stream.ResponseHeadersAsync.Result.Get("device-id").Value;
            updateStatusText(deviceID + " - No reads yet");
        }

        /// <summary>
        /// Lets doClose wait on tasks that may have faulted or been cancelled, treating a null task
        /// as already done.
        /// </summary>
        private async Task awaitTaskIgnoreException(Task? t)
        {
            try
            {
                await (t ?? Task.CompletedTask);
            }
            catch (Exception ex)
            {
            }
        }

        private async Task doClose()
        {
            // Cancelling first ends the readers' MoveNext waits, so the awaits below can complete.
            cancellationTokenSource?.Cancel();
            await awaitTaskIgnoreException(passingTask);
            await awaitTaskIgnoreException(statusTask);
            await awaitTaskIgnoreException(statusStream?.RequestStream.CompleteAsync());
            await awaitTaskIgnoreException(passingStream?.RequestStream.CompleteAsync());
            retryCancellationTokenSource?.Cancel();
            await awaitTaskIgnoreException(reconnectTask);

            // lastPassingId and deviceID are kept, so the next doInit resumes passings and keeps
            // the same device label.
            cancellationTokenSource = null;
            statusStream = null;
            passingStream = null;

            passingTask = null;
            statusTask = null;
            reconnectTask = null;
        }
    }
}
