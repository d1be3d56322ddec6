/*
 * Wraps one shared RpcClient and turns method calls into numbered SmartCameraService commands.
 * Most methods send a SmartCameraCommands value cast to uint, with either an empty payload or a
 * small JSON request struct, through RpcClientUtil.RunCustomCapabilityCommandAsync. They return
 * its int result. Getter methods request a JToken instead, convert it to ResultCodeAndData and
 * unpack its positional array into typed results. The notify methods that take an
 * RpcProgressCallback bypass RpcClientUtil: they validate the callback, open the connection
 * themselves and return the raw RpcClientResult.
 */
using System;
using System.Threading.Tasks;
using System.Text;
using Ixvevo.Bridge.Client.SDKs.SmartCameraSdk.Enums;
using Ixvevo.Bridge.Logging;
using Ixvevo.Bridge.Client.SDKs.SmartCameraSdk.JsonObjects;
using Ixvevo.Bridge.Client.SDKs.SmartCameraSdk.Constants;
using BridgeCommonAPI;
using Ixvevo.Bridge.Client.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixvevo.Bridge.Client.SDKs.SmartCameraSdk
{
    public static class SmartCameraHelper
    {
        const string ServiceName = "SmartCameraService";
        const string RpcClientEndPointName = "HPAppHelperRpcEndpoint";
        /// <summary>
        /// Created once by the static constructor and shared by every method. CloseRPCConnection
        /// closes this same instance for all callers.
        /// </summary>
        private static RpcClient client;
        private static ApplicationHelperEventSource logger;
        private static UtilHelper utilHelper;

        /// <summary>
        /// Runs once, before the first use of any member. If GetClientForEndpoint throws here, the
        /// type initializer fails and every later use of SmartCameraHelper throws
        /// TypeInitializationException.
        /// </summary>
        static SmartCameraHelper()
        {
            logger = ApplicationHelperEventSource.Log;
            // Receives SmartCameraErrors.ErrorMessages, the same dictionary instance that the
            // notify methods index directly.
            utilHelper = new UtilHelper(logger, SmartCameraErrors.ErrorMessages);
            client = RpcClient.GetClientForEndpoint(RpcClientEndPointName);
        }

        public static void CloseRPCConnection()
        {
            // Closes the client used by every method. The callback-based notify methods call
            // OpenConnection themselves before each send.
            client.CloseConnection();
        }

        public static async Task<int> Initial()
        {
            // Sends INIT with an empty payload. Start, Stop, SaveAccumulatedTime, InitGesture and
            // the other no-argument commands follow the same pattern with a different command id.
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, ServiceName, string.Empty, (uint)SmartCameraCommands.INIT);
        }

        public static async Task<int> Start()
        {
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, ServiceName, string.Empty, (uint)SmartCameraCommands.M1_START);
        }

        public static async Task<int> Stop()
        {
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, ServiceName, string.Empty, (uint)SmartCameraCommands.M1_STOP);
        }

        public static async Task<M1Status> GetM1Status()
        {
            // Read as a raw JToken because the reply carries returnCode plus a returnData array.
            // These names match the DataMember names that ToObject honours on ResultCodeAndData.
            JToken token = await RpcClientUtil.RunCustomCapabilityCommandAsync<JToken>(client, utilHelper, logger, ServiceName, string.Empty, (uint)SmartCameraCommands.GET_M1_STATUS);
            ResultCodeAndData<ushort> returnValue = token.ToObject<ResultCodeAndData<ushort>>();
            M1Status m1Status = new M1Status();
            m1Status.ReturnCode = returnValue.ReturnCode;
            // Indices 0 to 13 are read unconditionally. A ReturnData with fewer than 14 elements
            // throws IndexOutOfRangeException, and a null array throws NullReferenceException.
            m1Status.LoadFwStatus = returnValue.ReturnData[0];
            m1Status.LoadAppStatus = returnValue.ReturnData[1];
            m1Status.M1Mode = returnValue.ReturnData[2];
            m1Status.MipiOut = returnValue.ReturnData[3];
            m1Status.LidStatus = returnValue.ReturnData[4];
            m1Status.SdStatus = returnValue.ReturnData[5];
            m1Status.ScreenTimeReminderOnOff = returnValue.ReturnData[6];
            m1Status.ScreenTimeOnOff = returnValue.ReturnData[7];
            m1Status.ScreenDistanceOnOff = returnValue.ReturnData[8];
            m1Status.ShoulderSurfintOnOff = returnValue.ReturnData[9];
            m1Status.SDOStatus = returnValue.ReturnData[10];
            m1Status.HumanPresenceOnOff = returnValue.ReturnData[11];
            m1Status.ucDefaultM1Mode = returnValue.ReturnData[12];
            m1Status.ScreenReminderTimeInMinutes = returnValue.ReturnData[13];
            // The array size is changed only in new code, that is why this additional is required. 
            if (returnValue.ReturnData.Length >= 17)
            {
                // Example: a 17-element array fills all three fields. A 15- or 16-element array
                // leaves GestureOnOff, PlatformLidMode and WoaOnOff at 0, even though index 14
                // exists.
                m1Status.GestureOnOff = returnValue.ReturnData[14];
                m1Status.PlatformLidMode = returnValue.ReturnData[15];
                m1Status.WoaOnOff = returnValue.ReturnData[16];
            }

            return m1Status;
        }

        public static async Task<VersionInfo> GetSdkVersion()
        {
            JToken token = await RpcClientUtil.RunCustomCapabilityCommandAsync<JToken>(client, utilHelper, logger, ServiceName, string.Empty, (uint)SmartCameraCommands.GET_M1_DLL_VER);
            ResultCodeAndData<byte> returnValue = token.ToObject<ResultCodeAndData<byte>>();
            // The version arrives as bytes and is decoded as ASCII, so any byte above 0x7F becomes
            // '?'.
            string fullData = Encoding.ASCII.GetString(returnValue.ReturnData);
            // The string is split into four 16-character fields at offsets 0, 16, 32 and 48. At
            // least 64 bytes are therefore required; a shorter array makes Substring throw
            // ArgumentOutOfRangeException.
            string dllVersion = fullData.Substring(0, 16);
            string drvVersion = fullData.Substring(16, 16);
            string fwVersion = fullData.Substring(32, 16);
            string appVersion = fullData.Substring(48, 16);

            // Each field is cut at its first NUL; a field with no NUL in its 16 bytes is kept whole.
            VersionInfo versionInfo = new VersionInfo { DllVersion = dllVersion.Split('\0')[0],
                                                        DrvVersion = drvVersion.Split('\0')[0],
                                                        FwVersion = fwVersion.Split('\0')[0], 
                                                        AppVersion = appVersion.Split('\0')[0] };

            return versionInfo;
        }

        public static async Task<int> SetScreenTimeClock(int sec)
        {
            // The int is wrapped so that Json.NET emits it under a property name. For example, sec
            // = 300 gives {"IValue":300}.
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, ServiceName, JsonConvert.SerializeObject(new RequestIntValue(sec)), (uint)SmartCameraCommands.SET_SCREEN_TIME_CLOCK);
        }

        public static async Task<int> SetScreenTimeNotify(bool recordScreenTime, bool notify)
        {
            // Both flags travel as data, as {"BValue":...,"BHasCallbackValue":...}. Unlike the
            // shoulder-surfing methods, no RpcProgressCallback is attached to this call.
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, ServiceName, JsonConvert.SerializeObject(new RequestBoolAndHasCallbackValue(recordScreenTime, notify)), (uint)SmartCameraCommands.SET_SCREEN_TIME_NOTIFY);
        }


        public static async Task<int> SetScreenMediumDistance()
        {
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, ServiceName, string.Empty, (uint)SmartCameraCommands.SET_SCREEN_MEDIUM_DISTANCE);
        }

        public static async Task<ushort> GetScreenDistance()
        {
            JToken token = await RpcClientUtil.RunCustomCapabilityCommandAsync<JToken>(client, utilHelper, logger, ServiceName, string.Empty, (uint)SmartCameraCommands.GET_SCREEN_DISTANCE);
            ResultCodeAndData<ushort> returnValue = token.ToObject<ResultCodeAndData<ushort>>();
            // Only element 0 is returned to the caller. An empty ReturnData array throws
            // IndexOutOfRangeException.
            return returnValue.ReturnData[0];
        }

        public static async Task<int> SetScreenDistanceNotify(bool enabled)
        {
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, ServiceName, JsonConvert.SerializeObject(new RequestBoolValue(enabled)), (uint)SmartCameraCommands.SET_SCREEN_DISTANCE_NOTIFY);
        }

        public static async Task<RpcClientResult> SetShoulderSurfingNotify(bool enabled, RpcProgressCallback callback = null)
        {
            // Enabling needs a callback, but disabling may pass null. The check comes before
            // OpenConnection, so a rejected call never touches the connection.
            if (enabled && callback == null)
            {
                // The indexer lookup succeeds because ParameterInputFail has an entry in
                // ErrorMessages.
                return new RpcClientResult() { Status = SmartCameraErrors.ParameterInputFail, Message = SmartCameraErrors.ErrorMessages[SmartCameraErrors.ParameterInputFail] };
            }
            // A return of 0 from OpenConnection counts as success. Any other value yields a
            // ConnectionBroken result without sending the command.
            if (client.OpenConnection() == 0)
            {
                // The callback is passed to ExecuteCommandAsync, and its RpcClientResult is
                // returned unchanged.
                return await client.ExecuteCommandAsync(ServiceName, (uint)SmartCameraCommands.SET_SHOULDER_SURFING_NOTIFY, JsonConvert.SerializeObject(new RequestBoolValue(enabled)), callback);
            }
            else
            {
                return new RpcClientResult() { Status = SmartCameraErrors.ConnectionBroken, Message = SmartCameraErrors.ErrorMessages[SmartCameraErrors.ConnectionBroken] };
            }
        }

        public static async Task<RpcClientResult> SetShoulderSurfingEnteredLeftNotify(bool enabled, RpcProgressCallback callback = null)
        {
            // Uses the same validation and connection steps as SetShoulderSurfingNotify; only the
            // command id sent differs.
            if (enabled && callback == null)
            {
                return new RpcClientResult() { Status = SmartCameraErrors.ParameterInputFail, Message = SmartCameraErrors.ErrorMessages[SmartCameraErrors.ParameterInputFail] };
            }
            if (client.OpenConnection() == 0)
            {
                return await client.ExecuteCommandAsync(ServiceName, (uint)SmartCameraCommands.SET_SHOULDER_SURFING_NOTIFY_PLUS_LEFT, JsonConvert.SerializeObject(new RequestBoolValue(enabled)), callback);
            }
            else
            {
                return new RpcClientResult() { Status = SmartCameraErrors.ConnectionBroken, Message = SmartCameraErrors.ErrorMessages[SmartCameraErrors.ConnectionBroken] };
            }
        }

        public static async Task<RpcClientResult> SetShoulderSurfingEnhancedNotify(bool enabled, RpcProgressCallback callback = null)
        {
            // Uses the same validation and connection steps as SetShoulderSurfingNotify, but sends
            // the enhanced command id.
            if (enabled && callback == null)
            {
                return new RpcClientResult() { Status = SmartCameraErrors.ParameterInputFail, Message = SmartCameraErrors.ErrorMessages[SmartCameraErrors.ParameterInputFail] };
            }
            if (client.OpenConnection() == 0)
            {
                return await client.ExecuteCommandAsync(ServiceName, (uint)SmartCameraCommands.SET_SHOULDER_SURFING_ENHANCED_NOTIFY, JsonConvert.SerializeObject(new RequestBoolValue(enabled)), callback);
            }
            else
            {
                return new RpcClientResult() { Status = SmartCameraErrors.ConnectionBroken, Message = SmartCameraErrors.ErrorMessages[SmartCameraErrors.ConnectionBroken] };
            }
        }

        public static async Task<int> SaveAccumulatedTime()
        {
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, ServiceName, string.Empty, (uint)SmartCameraCommands.SAVE_ACCUMULATED_TIME);
        }

        public static async Task<ScreenTime> GetAccumulatedTime()
        {
            JToken token = await RpcClientUtil.RunCustomCapabilityCommandAsync<JToken>(client, utilHelper, logger, ServiceName, string.Empty, (uint)SmartCameraCommands.GET_ACCUMULATED_TIME);
            ResultCodeAndData<ushort> returnValue = token.ToObject<ResultCodeAndData<ushort>>();

            // ReturnData must hold at least 42 values: indices 0 to 20 fill ThisWeek and indices
            // 21 to 41 fill LastWeek, each row by row.
            ScreenTime screenTime = new ScreenTime();
            screenTime.ReturnCode = returnValue.ReturnCode;
            int count = 0;
            // count walks 0 to 20 in row-major order. For example, i = 2 and j = 1 give count 7,
            // so ThisWeek[2,1] = ReturnData[7] and LastWeek[2,1] = ReturnData[28].
            for (int i = 0; i < 7; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    screenTime.ThisWeek[i, j] = returnValue.ReturnData[count];
                    screenTime.LastWeek[i, j] = returnValue.ReturnData[21 + count];
                    count++;
                }
            }

            return screenTime;
        }

        public static async Task<ushort> GetScreenMediumDistance()
        {
            JToken token = await RpcClientUtil.RunCustomCapabilityCommandAsync<JToken>(client, utilHelper, logger, ServiceName, string.Empty, (uint)SmartCameraCommands.GET_SCREEN_MEDIUM_DISTANCE);
            ResultCodeAndData<ushort> returnValue = token.ToObject<ResultCodeAndData<ushort>>();
            // Uses the same single-element unpacking as GetScreenDistance.
            return returnValue.ReturnData[0];
        }

        public static async Task<int> SetHumanPresenceOnOff(bool enabled)
        {
            // Sends {"BValue":true} or {"BValue":false}. SetScreenDistanceNotify,
            // SetScreenDistanceFullNotify, SetWoaOnOff and SetDaylightSaving use this same payload
            // shape.
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, ServiceName, JsonConvert.SerializeObject(new RequestBoolValue(enabled)), (uint)SmartCameraCommands.SET_HUMAN_PRESENCE_ON_OFF);
        }

        public static async Task<int> InitGesture()
        {
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, ServiceName, string.Empty, (uint)SmartCameraCommands.INIT_GESTURE);
        }

        public static async Task<RpcClientResult> SetGestureEnablingNotify(ulong features, RpcProgressCallback callback = null)
        {
            // A mask of 0 may be sent without a callback, but any nonzero mask needs one. For
            // example, features = 0x5, the Stop and ThumbUp bits, with a null callback returns
            // ParameterInputFail.
            if (features != 0 && callback == null)
            {
                return new RpcClientResult() { Status = SmartCameraErrors.ParameterInputFail, Message = SmartCameraErrors.ErrorMessages[SmartCameraErrors.ParameterInputFail] };
            }
            if (client.OpenConnection() == 0)
            {
                // For features = 5, the request payload is {"ULong":5}.
                return await client.ExecuteCommandAsync(ServiceName, (uint)SmartCameraCommands.SET_GESTURE_FEATURES, JsonConvert.SerializeObject(new RequestUlong(features)), callback);
            }
            else
            {
                return new RpcClientResult() { Status = SmartCameraErrors.ConnectionBroken, Message = SmartCameraErrors.ErrorMessages[SmartCameraErrors.ConnectionBroken] };
            }
        }

        public static async Task<int> SetScreenDistanceFullNotify(bool enabled)
        {
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, ServiceName, JsonConvert.SerializeObject(new RequestBoolValue(enabled)), (uint)SmartCameraCommands.SET_SCREEN_DISTANCE_FULL_NOTIFY);
        }

        public static async Task<int> InitialExtendedDistanceFeature()
        {
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, ServiceName, string.Empty, (uint)SmartCameraCommands.INITIAL_EXTENDED_DISTANCE_FEATURE);
        }

        public static async Task<int> SetScreenDistance(int distance)
        {
            // Sends an explicit number through SET_SCREEN_MEDIUM_DISTANCE_BY_NUM; for example,
            // distance = 50 gives {"IValue":50}. The no-argument SetScreenMediumDistance sends
            // SET_SCREEN_MEDIUM_DISTANCE instead.
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, ServiceName, JsonConvert.SerializeObject(new RequestIntValue(distance)), (uint)SmartCameraCommands.SET_SCREEN_MEDIUM_DISTANCE_BY_NUM);
        }

        public static async Task<int> SetWoaOnOff(bool enabled)
        {
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, ServiceName, JsonConvert.SerializeObject(new RequestBoolValue(enabled)), (uint)SmartCameraCommands.SET_WOA);
        }

        public static async Task<int> SetDaylightSaving(bool enabled)
        {
            // Differs from SetWoaOnOff only in the command id sent.
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, ServiceName, JsonConvert.SerializeObject(new RequestBoolValue(enabled)), (uint)SmartCameraCommands.SET_DAYLIGHT_SAVING);
        }

    }
}
