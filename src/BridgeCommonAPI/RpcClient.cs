/*
 * Gives each named-pipe endpoint a single shared client that sends requests and matches replies
 * and notifications to them by request id. OpenConnection connects and starts a background reader
 * on that stream. ExecuteCommandAsync records a pending reply, and optionally a callback, then
 * writes the request. The reader completes replies and forwards notifications. When the stream
 * ends or fails, Disconnect clears the connection state under the lock and completes every
 * outstanding request with ConnectionBroken.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.Error;
using Ixvevo.Bridge.Client.SDKs.SmartCameraSdk.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BridgeCommonAPI
{
    /// <summary>
    /// A client for one endpoint: a named pipe on this machine that carries one JSON message a
    /// line. A request is {"Id", "Service", "Command", "Input"}; the service answers with
    /// {"Id", "Status", "Message"} and may later send {"Id", "Notification"} for the same request.
    /// </summary>
    public class RpcClient
    {
        private const int ConnectTimeoutMilliseconds = 1000;
        /// <summary>
        /// Every caller using the same endpoint name gets the same instance, and so the same pipe
        /// and id sequence.
        /// </summary>
        private static readonly ConcurrentDictionary<string, RpcClient> clients = new ConcurrentDictionary<string, RpcClient>();

        private readonly string endpointName;
        private readonly object sync = new object();
        /// <summary>
        /// Entries are removed when their reply arrives or when the connection drops, so each reply
        /// is completed only once.
        /// </summary>
        private readonly ConcurrentDictionary<long, TaskCompletionSource<RpcClientResult>> pending = new ConcurrentDictionary<long, TaskCompletionSource<RpcClientResult>>();
        /// <summary>
        /// Entries are not removed when the reply arrives; they are dropped only on disconnect.
        /// </summary>
        private readonly ConcurrentDictionary<long, RpcProgressCallback> callbacks = new ConcurrentDictionary<long, RpcProgressCallback>();
        private NamedPipeClientStream pipe;
        private StreamWriter writer;
        /// <summary>
        /// It is incremented before use, so the first id is 1.
        /// </summary>
        private long nextId;

        private RpcClient(string endpointName)
        {
            this.endpointName = endpointName;
        }

        public static RpcClient GetClientForEndpoint(string name)
        {
            return clients.GetOrAdd(name, n => new RpcClient(n));
        }

        /// <summary>
        /// Returns 0 when connected, connecting first when needed, or ConnectionBroken's code when
        /// nothing answers in time.
        /// </summary>
        public int OpenConnection()
        {
            lock (sync)
            {
                if (pipe != null)
                {
                    return 0;
                }
                // "." is the local machine. Asynchronous mode lets the reader's ReadLineAsync wait
                // without holding a thread.
                NamedPipeClientStream stream = new NamedPipeClientStream(".", endpointName, PipeDirection.InOut, PipeOptions.Asynchronous);
                try
                {
                    stream.Connect(ConnectTimeoutMilliseconds);
                }
                catch (Exception e) when (e is TimeoutException || e is IOException)
                {
                    stream.Dispose();
                    return SmartCameraErrors.ConnectionBroken;
                }
                pipe = stream;
                // AutoFlush sends each request line as soon as it is written; otherwise it could
                // sit in the buffer and no reply would come.
                writer = new StreamWriter(stream) { AutoFlush = true };
                // The reader gets this stream rather than the field. When it ends, it can then
                // drop only its own connection, never a newer one opened later.
                Task.Run(() => ReadAsync(stream));
                return 0;
            }
        }

        public void CloseConnection()
        {
            lock (sync)
            {
                Disconnect(pipe);
            }
        }

        /// <summary>
        /// Sends one request and completes with the service's reply. A callback gets each
        /// notification of this request until the connection is closed.
        /// </summary>
        public Task<RpcClientResult> ExecuteCommandAsync(string serviceName, uint command, string input, RpcProgressCallback callback)
        {
            // Interlocked keeps ids unique across concurrent callers without taking the lock.
            long id = Interlocked.Increment(ref nextId);
            // Completion happens on the reader loop or under the lock, so callers' continuations
            // must not run inline there.
            TaskCompletionSource<RpcClientResult> reply = new TaskCompletionSource<RpcClientResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            string request = new JObject { ["Id"] = id, ["Service"] = serviceName, ["Command"] = command, ["Input"] = input }.ToString(Formatting.None);
            lock (sync)
            {
                if (writer == null)
                {
                    return Task.FromResult(ConnectionBrokenResult());
                }
                // The reply is registered before writing, so a fast reply still finds its entry.
                pending[id] = reply;
                if (callback != null)
                {
                    callbacks[id] = callback;
                }
                try
                {
                    writer.WriteLine(request);
                }
                catch (IOException)
                {
                    // The request is already pending, so Disconnect completes the returned task
                    // with ConnectionBroken.
                    Disconnect(pipe);
                }
            }
            return reply.Task;
        }

        private async Task ReadAsync(NamedPipeClientStream stream)
        {
            StreamReader reader = new StreamReader(stream);
            try
            {
                string line;
                while ((line = await reader.ReadLineAsync()) != null)
                {
                    JObject message = JObject.Parse(line);
                    long id = (long)message["Id"];
                    TaskCompletionSource<RpcClientResult> reply;
                    RpcProgressCallback callback;
                    // A message without Status is a notification. The callback runs on the reader
                    // loop, so a slow callback delays every later message.
                    if (message["Status"] == null)
                    {
                        if (callbacks.TryGetValue(id, out callback))
                        {
                            callback((string)message["Notification"]);
                        }
                    }
                    else if (pending.TryRemove(id, out reply))
                    {
                        reply.SetResult(new RpcClientResult() { Status = ErrorParser.ServiceApplicationErrorCode((int)message["Status"]), Message = (string)message["Message"] });
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }
            finally
            {
                // However the loop ends (end of stream, pipe error, or an exception), this
                // connection is dropped.
                lock (sync)
                {
                    Disconnect(stream);
                }
            }
        }

        /// <summary>
        /// Drops the given connection if it is still the current one, and ends its requests with
        /// ConnectionBroken. Called under the lock.
        /// </summary>
        private void Disconnect(NamedPipeClientStream stream)
        {
            // A null stream covers CloseConnection when nothing is connected. A mismatched stream
            // belongs to a reader whose connection was already replaced.
            if (stream == null || stream != pipe)
            {
                return;
            }
            pipe.Dispose();
            pipe = null;
            writer = null;
            callbacks.Clear();
            foreach (long id in pending.Keys)
            {
                TaskCompletionSource<RpcClientResult> reply;
                // Replies are removed outside the lock, so TryRemove keeps a reply from being
                // completed twice.
                if (pending.TryRemove(id, out reply))
                {
                    reply.SetResult(ConnectionBrokenResult());
                }
            }
        }

        private static RpcClientResult ConnectionBrokenResult()
        {
            // Message is left unset.
            return new RpcClientResult() { Status = SmartCameraErrors.ConnectionBroken };
        }
    }
}
