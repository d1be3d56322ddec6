// Console of the stand-in smart camera service: it serves the client library's endpoint and
// takes lines that play the camera's part.
using System;
using Ixvevo.Bridge.Client.SDKs.SmartCameraSdk.Enums;

namespace SmartCameraService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            CameraService service = new CameraService(args.Length > 0 ? args[0] : "accumulated-time.json");
            service.Start();
            Console.WriteLine($"Stand-in smart camera service on pipe {CameraService.PipeName}. Console lines:");
            Console.WriteLine("  distance N           the measured screen distance");
            Console.WriteLine("  event COMMAND TEXT   an event to the subscription of COMMAND (SET_SHOULDER_SURFING_NOTIFY, ..._PLUS_LEFT, ..._ENHANCED_NOTIFY)");
            Console.WriteLine("  gesture BIT          a gesture, sent when BIT is in the enabled mask");
            Console.WriteLine("  time INDEX N         one of the 42 accumulated usage values");
            Console.WriteLine("  quit");
            string line;
            while ((line = Console.ReadLine()) != null && line != "quit")
            {
                string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    switch (words[0])
                    {
                        case "distance":
                            service.SetDistance(ushort.Parse(words[1]));
                            break;
                        case "event":
                            service.SendEvent(Enum.Parse<SmartCameraCommands>(words[1]), words[2]);
                            break;
                        case "gesture":
                            service.SendGesture(ulong.Parse(words[1]));
                            break;
                        case "time":
                            service.SetUsage(int.Parse(words[1]), ushort.Parse(words[2]));
                            break;
                        default:
                            Console.WriteLine("Unknown line");
                            break;
                    }
                }
                catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is OverflowException)
                {
                    Console.WriteLine("Unknown line");
                }
            }
            service.Stop();
        }
    }
}
