// Stand-in for the smart camera service, which drives the camera device and is not on these
// machines. It simulates the camera's state and answers with the service's raw codes.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.SmartCameraSdk.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SmartCameraService
{
    public class CameraService
    {
        public const string PipeName = "HPAppHelperRpcEndpoint";

        // The raw codes of the service, as in the comments of SmartCameraErrors.
        private const int Success = 0;
        private const int FunctionNotFound = 2;
        private const int NotInitYet = 0x00000400;
        private const int InvalidReminderTime = 0x00020100;
        private const int InvalidMediumDistance = 0x00020300;

        private readonly string usageFile;
        private readonly ushort[] usage = new ushort[42];
        private readonly object sync = new object();
        private readonly Dictionary<SmartCameraCommands, long> subscriptions = new Dictionary<SmartCameraCommands, long>();
        private CancellationTokenSource stop;
        private Task serving;
        private StreamWriter writer;

        private bool initialized, started, gestureInitialized, extendedDistance;
        private bool recordScreenTime, notifyScreenTime, distanceNotify, distanceFullNotify, humanPresence, woa, daylightSaving;
        private int reminderSeconds;
        private ushort distance = 60, mediumDistance;
        private ulong gestures;

        /// <summary>
        /// How many status values GET_M1_STATUS answers; an older service answers 14.
        /// </summary>
        public int StatusValueCount { get; set; } = 17;

        /// <summary>
        /// The DLL, driver, firmware and app versions; each is sent in 16 bytes, NUL-padded.
        /// </summary>
        public string[] Versions { get; set; } = { "1.2.0.7", "3.1.4", "0.9.12", "2.0.1" };

        public CameraService(string usageFile)
        {
            this.usageFile = usageFile;
            if (File.Exists(usageFile))
            {
                JsonConvert.DeserializeObject<ushort[]>(File.ReadAllText(usageFile)).CopyTo(usage, 0);
            }
        }

        public void Start()
        {
            stop = new CancellationTokenSource();
            NamedPipeServerStream first = NewPipe();
            serving = Task.Run(() => ServeAsync(first, stop.Token));
        }

        public void Stop()
        {
            stop.Cancel();
            try
            {
                serving.Wait();
            }
            catch (AggregateException)
            {
            }
        }

        public void SetDistance(ushort value)
        {
            lock (sync)
            {
                distance = value;
            }
        }

        public void SetUsage(int index, ushort value)
        {
            lock (sync)
            {
                usage[index] = value;
            }
        }

        /// <summary>
        /// Sends an event to the client subscribed with one of the shoulder-surfing commands.
        /// </summary>
        public void SendEvent(SmartCameraCommands command, string text)
        {
            lock (sync)
            {
                Notify(command, text);
            }
        }

        /// <summary>
        /// Sends a gesture to the gesture subscription when its bit is in the enabled mask.
        /// </summary>
        public void SendGesture(ulong gesture)
        {
            lock (sync)
            {
                if ((gestures & gesture) != 0)
                {
                    Notify(SmartCameraCommands.SET_GESTURE_FEATURES, gesture.ToString());
                }
            }
        }

        private static NamedPipeServerStream NewPipe()
        {
            return new NamedPipeServerStream(PipeName, PipeDirection.InOut, 2, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
        }

        // Serves one client at a time, and the next after it disconnects, until it is stopped.
        private async Task ServeAsync(NamedPipeServerStream pipe, CancellationToken token)
        {
            try
            {
                while (true)
                {
                    await pipe.WaitForConnectionAsync(token);
                    NamedPipeServerStream current = pipe;
                    // The next instance keeps the endpoint open while this client is served.
                    pipe = NewPipe();
                    using (current)
                    {
                        StreamReader reader = new StreamReader(current);
                        lock (sync)
                        {
                            writer = new StreamWriter(current) { AutoFlush = true };
                        }
                        try
                        {
                            string line;
                            while ((line = await reader.ReadLineAsync(token)) != null)
                            {
                                JObject request = JObject.Parse(line);
                                lock (sync)
                                {
                                    Answer(request);
                                }
                            }
                        }
                        catch (IOException)
                        {
                        }
                        lock (sync)
                        {
                            writer = null;
                            subscriptions.Clear();
                        }
                    }
                }
            }
            finally
            {
                pipe.Dispose();
            }
        }

        private void Answer(JObject request)
        {
            long id = (long)request["Id"];
            SmartCameraCommands command = (SmartCameraCommands)(uint)request["Command"];
            string inputText = (string)request["Input"];
            JObject input = string.IsNullOrEmpty(inputText) ? new JObject() : JObject.Parse(inputText);
            object data = null;
            int code = Run(command, input, id, ref data);
            Console.WriteLine($"{command} {inputText} -> 0x{code:X}");
            Write(new JObject { ["Id"] = id, ["Status"] = code, ["Message"] = data == null ? string.Empty : JsonConvert.SerializeObject(data) });
        }

        private int Run(SmartCameraCommands command, JObject input, long id, ref object data)
        {
            switch (command)
            {
                case SmartCameraCommands.INIT:
                    initialized = true;
                    return Success;
                case SmartCameraCommands.M1_START:
                    if (!initialized)
                    {
                        return NotInitYet;
                    }
                    started = true;
                    return Success;
                case SmartCameraCommands.M1_STOP:
                    started = false;
                    return Success;
                case SmartCameraCommands.GET_M1_STATUS:
                    data = Status().Take(StatusValueCount).ToArray();
                    return Success;
                case SmartCameraCommands.GET_M1_DLL_VER:
                    data = Versions.SelectMany(v => Encoding.ASCII.GetBytes(v.PadRight(16, '\0'))).Select(b => (int)b).ToArray();
                    return Success;
                case SmartCameraCommands.SET_SCREEN_TIME_CLOCK:
                    if ((int)input["IValue"] <= 0)
                    {
                        return InvalidReminderTime;
                    }
                    reminderSeconds = (int)input["IValue"];
                    return Success;
                case SmartCameraCommands.SET_SCREEN_TIME_NOTIFY:
                    recordScreenTime = (bool)input["BValue"];
                    notifyScreenTime = (bool)input["BHasCallbackValue"];
                    return Success;
                case SmartCameraCommands.SET_SCREEN_DISTANCE_NOTIFY:
                    distanceNotify = (bool)input["BValue"];
                    return Success;
                case SmartCameraCommands.SET_SCREEN_DISTANCE_FULL_NOTIFY:
                    distanceFullNotify = (bool)input["BValue"];
                    return Success;
                case SmartCameraCommands.GET_SCREEN_DISTANCE:
                    data = new[] { distance };
                    return Success;
                case SmartCameraCommands.SET_SCREEN_MEDIUM_DISTANCE:
                    if (extendedDistance)
                    {
                        return FunctionNotFound;
                    }
                    mediumDistance = distance;
                    return Success;
                case SmartCameraCommands.GET_SCREEN_MEDIUM_DISTANCE:
                    // The reply keeps its one value, left 0 when the command fails.
                    data = new[] { extendedDistance ? (ushort)0 : mediumDistance };
                    return extendedDistance ? FunctionNotFound : Success;
                case SmartCameraCommands.INITIAL_EXTENDED_DISTANCE_FEATURE:
                    extendedDistance = true;
                    return Success;
                case SmartCameraCommands.SET_SCREEN_MEDIUM_DISTANCE_BY_NUM:
                    if (!extendedDistance)
                    {
                        return FunctionNotFound;
                    }
                    if ((int)input["IValue"] <= 0)
                    {
                        return InvalidMediumDistance;
                    }
                    mediumDistance = (ushort)(int)input["IValue"];
                    return Success;
                case SmartCameraCommands.SET_SHOULDER_SURFING_NOTIFY:
                case SmartCameraCommands.SET_SHOULDER_SURFING_NOTIFY_PLUS_LEFT:
                case SmartCameraCommands.SET_SHOULDER_SURFING_ENHANCED_NOTIFY:
                    Subscribe(command, (bool)input["BValue"], id);
                    return Success;
                case SmartCameraCommands.INIT_GESTURE:
                    gestureInitialized = true;
                    return Success;
                case SmartCameraCommands.SET_GESTURE_FEATURES:
                    if (!gestureInitialized)
                    {
                        return NotInitYet;
                    }
                    gestures = (ulong)input["ULong"];
                    Subscribe(command, gestures != 0, id);
                    return Success;
                case SmartCameraCommands.SAVE_ACCUMULATED_TIME:
                    File.WriteAllText(usageFile, JsonConvert.SerializeObject(usage));
                    return Success;
                case SmartCameraCommands.GET_ACCUMULATED_TIME:
                    data = usage;
                    return Success;
                case SmartCameraCommands.SET_HUMAN_PRESENCE_ON_OFF:
                    humanPresence = (bool)input["BValue"];
                    return Success;
                case SmartCameraCommands.SET_WOA:
                    woa = (bool)input["BValue"];
                    return Success;
                case SmartCameraCommands.SET_DAYLIGHT_SAVING:
                    daylightSaving = (bool)input["BValue"];
                    return Success;
                default:
                    return FunctionNotFound;
            }
        }

        // The 17 values in the order of M1Status.
        private ushort[] Status()
        {
            bool shoulderSurfing = subscriptions.Keys.Any(c => c != SmartCameraCommands.SET_GESTURE_FEATURES);
            bool[] flags = { initialized, initialized, started, started, false, false, notifyScreenTime, recordScreenTime, distanceNotify, shoulderSurfing, distanceFullNotify, humanPresence, false };
            return flags.Select(f => (ushort)(f ? 1 : 0))
                .Concat(new[] { (ushort)(reminderSeconds / 60), (ushort)(gestures != 0 ? 1 : 0), (ushort)0, (ushort)(woa ? 1 : 0) })
                .ToArray();
        }

        private void Subscribe(SmartCameraCommands command, bool enabled, long id)
        {
            if (enabled)
            {
                subscriptions[command] = id;
            }
            else
            {
                subscriptions.Remove(command);
            }
        }

        private void Notify(SmartCameraCommands command, string text)
        {
            long id;
            if (subscriptions.TryGetValue(command, out id))
            {
                Write(new JObject { ["Id"] = id, ["Notification"] = text });
            }
        }

        private void Write(JObject message)
        {
            try
            {
                writer?.WriteLine(message.ToString(Formatting.None));
            }
            catch (IOException)
            {
            }
        }
    }
}
