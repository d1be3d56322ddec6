/*
 * Drives the smart camera client once from start to end. It initializes and starts the camera,
 * prints the versions and the status it reads back, then prints shoulder-surfing events through a
 * console callback until Enter is pressed.
 */
using System;
using System.Threading.Tasks;
using BridgeCommonAPI;
using Ixvevo.Bridge.Client.SDKs.SmartCameraSdk;
using Ixvevo.Bridge.Client.SDKs.SmartCameraSdk.JsonObjects;

namespace Example
{
    public static class Program
    {
        public static async Task Main()
        {
            Console.WriteLine($"Initial: {await SmartCameraHelper.Initial()}");
            Console.WriteLine($"Start: {await SmartCameraHelper.Start()}");
            VersionInfo version = await SmartCameraHelper.GetSdkVersion();
            Console.WriteLine($"Versions: DLL {version.DllVersion}, driver {version.DrvVersion}, firmware {version.FwVersion}, app {version.AppVersion}");
            M1Status status = await SmartCameraHelper.GetM1Status();
            Console.WriteLine($"Status: code {status.ReturnCode}, mode {status.M1Mode}, shoulder surfing {status.ShoulderSurfintOnOff}");
            RpcClientResult result = await SmartCameraHelper.SetShoulderSurfingNotify(true, text => Console.WriteLine($"Shoulder surfing event: {text}"));
            Console.WriteLine($"Shoulder surfing notify: {result.Status}. Press Enter to stop.");
            Console.ReadLine();
            // The same call with false turns the subscription off and passes no callback, before
            // the connection is closed.
            await SmartCameraHelper.SetShoulderSurfingNotify(false);
            SmartCameraHelper.CloseRPCConnection();
        }
    }
}
