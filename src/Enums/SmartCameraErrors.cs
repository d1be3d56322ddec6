/*
 * Defines the Smart Camera SDK error codes by passing raw numbers through
 * ErrorParser.ServiceApplicationErrorCode, exposes them as read-only static properties, and maps
 * most of them to a message in one shared dictionary. Static field initializers run in textual
 * order, so every code field is set before errorMessages is built from them. SmartCameraHelper
 * hands this dictionary to UtilHelper at startup and indexes it for ParameterInputFail and
 * ConnectionBroken results. The raw arguments fall into groups: 0 to 6, multiples of 0x100 up to
 * 0x800, and blocks starting at 0x10100, 0x20000 and 0x30000.
 */
using System.Collections.Generic;
using Ixvevo.Bridge.Client.Error;

namespace Ixvevo.Bridge.Client.SDKs.SmartCameraSdk.Enums
{
    /// <summary>
    /// Pre-defined error codes of Smart Camera SDK
    /// <seealso cref="Ixvevo.Bridge.Client.SDKs.SmartCameraSdk.Enums.SmartCameraErrors.ErrorMessages"/>
    /// </summary>
    public sealed class SmartCameraErrors
    {
        /// <summary>
        /// Success is the only code without a message entry, so ErrorMessages[Success] throws
        /// KeyNotFoundException. Use TryGetValue wherever the code being looked up may be Success.
        /// </summary>
        private static int success = ErrorParser.ServiceApplicationErrorCode(0);
        private static int functionInternalErr = ErrorParser.ServiceApplicationErrorCode(1);
        private static int functionNotFoundError = ErrorParser.ServiceApplicationErrorCode(2);
        /// <summary>
        /// Has a message entry but no public property, so it is reachable only as a key of
        /// ErrorMessages.
        /// </summary>
        private static int functionRequestInputFail = ErrorParser.ServiceApplicationErrorCode(3);
        private static int parameterInputFail = ErrorParser.ServiceApplicationErrorCode(4);
        private static int sdkLoadLib = ErrorParser.ServiceApplicationErrorCode(5);
        private static int connectionBroken = ErrorParser.ServiceApplicationErrorCode(6);

        /// <summary>
        /// The trailing decimal notes give the raw argument, not the stored code. The stored code
        /// is whatever ServiceApplicationErrorCode returns for that argument.
        /// </summary>
        private static int initSensorApiFailed = ErrorParser.ServiceApplicationErrorCode(0x00000100);     // = 256
        private static int initSideBandFailed = ErrorParser.ServiceApplicationErrorCode(0x00000200);       // = 512
        private static int deinitFailed = ErrorParser.ServiceApplicationErrorCode(0x00000300);             // = 768
        private static int notInitYet = ErrorParser.ServiceApplicationErrorCode(0x00000400);               // = 1024
        private static int bufferIsNull = ErrorParser.ServiceApplicationErrorCode(0x00000500);             // = 1280
        private static int bufferSizeTooSmall = ErrorParser.ServiceApplicationErrorCode(0x00000600);       // = 1536
        private static int getM1VerFailed = ErrorParser.ServiceApplicationErrorCode(0x00000700);           // = 1792
        private static int getM1StatusFailed = ErrorParser.ServiceApplicationErrorCode(0x00000800);         // = 2048

        private static int failedToCreateThread = ErrorParser.ServiceApplicationErrorCode(0x00010100);      // = 65792
        private static int threadTimeout = ErrorParser.ServiceApplicationErrorCode(0x00010200);             // = 66048
        private static int threadAbadoned = ErrorParser.ServiceApplicationErrorCode(0x00010300);            // = 66304

        private static int serviceConfigFailed = ErrorParser.ServiceApplicationErrorCode(0x00020000);       // = 131072
        private static int invalidReminderTime = ErrorParser.ServiceApplicationErrorCode(0x00020100);       // = 131328
        private static int getAccumulatedTimeFailed = ErrorParser.ServiceApplicationErrorCode(0x00020200);  // = 131584
        private static int invalidMediumDistance = ErrorParser.ServiceApplicationErrorCode(0x00020300);     // = 131840
        private static int getScreenDistanceFailed = ErrorParser.ServiceApplicationErrorCode(0x00020400);   // = 132096
        private static int setMediumDistanceFailed = ErrorParser.ServiceApplicationErrorCode(0x00020500);   // = 132352

        private static int saveDataFailed = ErrorParser.ServiceApplicationErrorCode(0x00030000);            // = 196608
        private static int loadDataFailed = ErrorParser.ServiceApplicationErrorCode(0x00030100);            // = 196864

        /// <summary>
        /// Uses indexer initializers, so a repeated key silently overwrites the earlier entry
        /// instead of throwing. This must stay declared after the code fields: if moved above them,
        /// every key would still be 0 when it runs, and the table would collapse to the single
        /// entry 0 -&gt; "Load data failed".
        /// </summary>
        static Dictionary<int, string> errorMessages = new Dictionary<int, string>
        {
            [functionInternalErr] = "Internal service error",
            [functionNotFoundError] = "Function is not supported",
            [functionRequestInputFail] = "Parameter input failed",
            [parameterInputFail] = "Invalid input parameter",
            [sdkLoadLib] = "Load DLL error",
            [connectionBroken] = "Connection broken",

            [initSensorApiFailed] = "Initial sensor API failed",
            [initSideBandFailed] = "Initial side band error",
            [deinitFailed] = "Deinitialize error",
            [notInitYet] = "Not initialize yet",
            [bufferIsNull] = "Buffer is null",
            [bufferSizeTooSmall] = "Buffer too small",
            [getM1VerFailed] = "get version failed",
            [getM1StatusFailed] = "Get status error",

            [failedToCreateThread] = "Failed to create thread",
            [threadTimeout] = "Thread time out",
            [threadAbadoned] = "Thread has been abadoned",

            [serviceConfigFailed] = "Service configure failed",
            [invalidReminderTime] = "Invalid reminder time",
            [getAccumulatedTimeFailed] = "Get accumulated time failed",
            [invalidMediumDistance] = "Invalid medium distance",
            [getScreenDistanceFailed] = "Get screen distance failed",
            [setMediumDistanceFailed] = "Set medium distance failed",

            [saveDataFailed] = "Save data failed",
            [loadDataFailed] = "Load data failed"
        };

        /// <summary>
        /// Dictionary of error map to message
        /// </summary>
        public static Dictionary<int, string> ErrorMessages
        {
            // Returns the one shared instance, not a copy. Entries that a caller adds or removes
            // are therefore seen by SmartCameraHelper and UtilHelper as well.
            get { return errorMessages; }
        }

        public static int Success
        {
            get { return success; }
        }

        public static int FunctionInternalErr
        {
            get { return functionInternalErr; }
        }

        public static int FunctionNotFoundError
        {
            get { return functionNotFoundError; }
        }

        public static int ParameterInputFail
        {
            // SmartCameraHelper returns this code when a notify method is enabled or given a
            // nonzero mask without a callback.
            get { return parameterInputFail; }
        }

        public static int SdkLoadLib
        {
            get { return sdkLoadLib; }
        }

        public static int ConnectionBroken
        {
            // SmartCameraHelper returns this code when client.OpenConnection() returns nonzero
            // before a callback-based command.
            get { return connectionBroken; }
        }

        public static int SetCallbackErr
        {
            get { return getM1VerFailed; }
        }

        public static int InitSensorApiFailed
        {
            // The properties from here to GetM1StatusFailed expose the codes built from multiples
            // of 0x100.
            get { return initSensorApiFailed; }
        }

        public static int InitSideBandFailed
        {
            get { return initSideBandFailed; }
        }

        public static int DeinitFailed
        {
            get { return deinitFailed; }
        }

        public static int NotInitYet
        {
            get { return notInitYet; }
        }

        public static int BufferIsNull
        {
            get { return bufferIsNull; }
        }

        public static int BufferSizeTooSmall
        {
            get { return bufferSizeTooSmall; }
        }

        public static int GetM1VerFailed
        {
            get { return getM1VerFailed; }
        }

        public static int GetM1StatusFailed
        {
            get { return getM1StatusFailed; }
        }

        public static int FailedToCreateThread
        {
            // The properties from here to ThreadAbadoned expose the codes built from 0x10100,
            // 0x10200 and 0x10300.
            get { return failedToCreateThread; }
        }

        public static int ThreadTimeout
        {
            get { return threadTimeout; }
        }

        public static int ThreadAbadoned
        {
            get { return threadAbadoned; }
        }

        public static int ServiceConfigFailed
        {
            // The properties from here to SetMediumDistanceFailed expose the codes built from the
            // 0x20000 block.
            get { return serviceConfigFailed; }
        }

        public static int InvalidReminderTime
        {
            get { return invalidReminderTime; }
        }

        public static int GetAccumulatedTimeFailed
        {
            get { return getAccumulatedTimeFailed; }
        }

        public static int InvalidMediumDistance
        {
            get { return invalidMediumDistance; }
        }

        public static int GetScreenDistanceFailed
        {
            get { return getScreenDistanceFailed; }
        }

        public static int SetMediumDistanceFailed
        {
            get { return setMediumDistanceFailed; }
        }

        public static int SaveDataFailed
        {
            // SaveDataFailed and LoadDataFailed expose the 0x30000 block, which holds the highest
            // raw arguments in the class.
            get { return saveDataFailed; }
        }

        public static int LoadDataFailed
        {
            get { return loadDataFailed; }
        }
    }
}
