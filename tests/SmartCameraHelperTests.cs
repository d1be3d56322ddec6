using System;
using System.Collections.Concurrent;
using System.Diagnostics.Tracing;
using System.IO;
using System.Threading.Tasks;
using BridgeCommonAPI;
using Ixvevo.Bridge.Client.SDKs.SmartCameraSdk;
using Ixvevo.Bridge.Client.SDKs.SmartCameraSdk.Constants;
using Ixvevo.Bridge.Client.SDKs.SmartCameraSdk.Enums;
using Ixvevo.Bridge.Client.SDKs.SmartCameraSdk.JsonObjects;
using SmartCameraService;
using Xunit;

namespace SmartCameraSdk.Tests
{
    /// <summary>
    /// Each test calls SmartCameraHelper against a new stand-in camera service on the helper's endpoint.
    /// </summary>
    public class SmartCameraHelperTests : IDisposable
    {
        /// <summary>
        /// GetTempFileName creates the file, and the constructor deletes it, so the service finds
        /// no saved usage and starts with all 42 values at zero.
        /// </summary>
        private readonly string usageFile = Path.GetTempFileName();
        /// <summary>
        /// Not readonly, because the accumulated-time test replaces the service with a new one on
        /// the same file, and Dispose must stop that one.
        /// </summary>
        private CameraService service;

        public SmartCameraHelperTests()
        {
            File.Delete(usageFile);
            service = new CameraService(usageFile);
            service.Start();
        }

        /// <summary>
        /// The client side is closed first, then Stop cancels the serving loop and waits for it;
        /// the file goes last, since a test may have saved usage into it.
        /// </summary>
        public void Dispose()
        {
            SmartCameraHelper.CloseRPCConnection();
            service.Stop();
            File.Delete(usageFile);
        }

        /// <summary>
        /// Start still succeeds after the close, because the helper opens the connection again on
        /// use and the service kept its initialized state; a disconnect only drops the service's
        /// writer and subscriptions.
        /// </summary>
        [Fact]
        public async Task ConnectionOpensOnFirstUseAndAgainAfterClose()
        {
            Assert.Equal(SmartCameraErrors.Success, await SmartCameraHelper.Initial());
            SmartCameraHelper.CloseRPCConnection();
            Assert.Equal(SmartCameraErrors.Success, await SmartCameraHelper.Start());
        }

        /// <summary>
        /// M1Mode follows the started state: 1 after Start, 0 after Stop. Start before Initial is
        /// refused with NotInitYet.
        /// </summary>
        [Fact]
        public async Task LifecycleStartsOnlyAfterInitialAndStops()
        {
            Assert.Equal(SmartCameraErrors.NotInitYet, await SmartCameraHelper.Start());
            Assert.Equal(SmartCameraErrors.Success, await SmartCameraHelper.Initial());
            Assert.Equal(SmartCameraErrors.Success, await SmartCameraHelper.Start());
            Assert.Equal(1, (await SmartCameraHelper.GetM1Status()).M1Mode);
            Assert.Equal(SmartCameraErrors.Success, await SmartCameraHelper.Stop());
            Assert.Equal(0, (await SmartCameraHelper.GetM1Status()).M1Mode);
        }

        /// <summary>
        /// SetDaylightSaving is checked only for its code; no M1Status field is read for it here.
        /// </summary>
        [Fact]
        public async Task PresenceAndWakeSettingsShowInStatusOfSeventeenValues()
        {
            Assert.Equal(SmartCameraErrors.Success, await SmartCameraHelper.SetHumanPresenceOnOff(true));
            Assert.Equal(SmartCameraErrors.Success, await SmartCameraHelper.SetWoaOnOff(true));
            Assert.Equal(SmartCameraErrors.Success, await SmartCameraHelper.SetDaylightSaving(true));
            M1Status status = await SmartCameraHelper.GetM1Status();
            Assert.Equal(SmartCameraErrors.Success, status.ReturnCode);
            Assert.Equal(1, status.HumanPresenceOnOff);
            Assert.Equal(1, status.WoaOnOff);
        }

        /// <summary>
        /// 180 reaches the service as seconds and comes back as 180 / 60 = 3 minutes in the 14th
        /// value, which the short reply still holds. WoaOnOff is the 17th value, so it stays 0
        /// although WOA was turned on.
        /// </summary>
        [Fact]
        public async Task StatusOfFourteenValuesLeavesTheLastThreeAtZero()
        {
            await SmartCameraHelper.SetWoaOnOff(true);
            Assert.Equal(SmartCameraErrors.Success, await SmartCameraHelper.SetScreenTimeClock(180));
            service.StatusValueCount = 14;
            M1Status status = await SmartCameraHelper.GetM1Status();
            Assert.Equal(3, status.ScreenReminderTimeInMinutes);
            Assert.Equal(0, status.WoaOnOff);
        }

        /// <summary>
        /// The expected strings carry no padding, so the helper must drop each 16-byte block's
        /// trailing NULs. The second call's firmware string has exactly 16 characters, fills its
        /// block with no NUL at all, and must still be read whole.
        /// </summary>
        [Fact]
        public async Task SdkVersionIsSplitIntoFourFieldsCutAtNul()
        {
            VersionInfo version = await SmartCameraHelper.GetSdkVersion();
            Assert.Equal(new[] { "1.2.0.7", "3.1.4", "0.9.12", "2.0.1" }, new[] { version.DllVersion, version.DrvVersion, version.FwVersion, version.AppVersion });
            service.Versions = new[] { "1.2.0.7", "3.1.4", "0.9.12.2026.1213", "2.0.1" };
            Assert.Equal("0.9.12.2026.1213", (await SmartCameraHelper.GetSdkVersion()).FwVersion);
        }

        /// <summary>
        /// 600 seconds gives 10 minutes. The rejected 0 leaves the 600 in place. (true, false)
        /// shows as ScreenTimeOnOff 1 and ScreenTimeReminderOnOff 0.
        /// </summary>
        [Fact]
        public async Task ScreenTimeReminderSetsTimeAndBothFlags()
        {
            Assert.Equal(SmartCameraErrors.Success, await SmartCameraHelper.SetScreenTimeClock(600));
            Assert.Equal(SmartCameraErrors.InvalidReminderTime, await SmartCameraHelper.SetScreenTimeClock(0));
            Assert.Equal(SmartCameraErrors.Success, await SmartCameraHelper.SetScreenTimeNotify(true, false));
            M1Status status = await SmartCameraHelper.GetM1Status();
            Assert.Equal(10, status.ScreenReminderTimeInMinutes);
            Assert.Equal(1, status.ScreenTimeOnOff);
            Assert.Equal(0, status.ScreenTimeReminderOnOff);
        }

        /// <summary>
        /// Before the extended feature, SetScreenMediumDistance copies the measured distance, 45
        /// here, into the medium distance, which GetScreenMediumDistance then reports.
        /// </summary>
        [Fact]
        public async Task ScreenDistanceBeforeAndAfterTheExtendedFeature()
        {
            service.SetDistance(45);
            Assert.Equal(45, await SmartCameraHelper.GetScreenDistance());
            Assert.Equal(SmartCameraErrors.Success, await SmartCameraHelper.SetScreenMediumDistance());
            Assert.Equal(45, await SmartCameraHelper.GetScreenMediumDistance());
            Assert.Equal(SmartCameraErrors.Success, await SmartCameraHelper.SetScreenDistanceNotify(true));
            Assert.Equal(SmartCameraErrors.Success, await SmartCameraHelper.SetScreenDistanceFullNotify(true));
            M1Status status = await SmartCameraHelper.GetM1Status();
            Assert.Equal(1, status.ScreenDistanceOnOff);
            Assert.Equal(1, status.SDOStatus);

            // After the extended feature, the copying command fails with FunctionNotFoundError,
            // and the medium distance is set by number instead, where 0 gives
            // InvalidMediumDistance.
            Assert.Equal(SmartCameraErrors.Success, await SmartCameraHelper.InitialExtendedDistanceFeature());
            Assert.Equal(SmartCameraErrors.FunctionNotFoundError, await SmartCameraHelper.SetScreenMediumDistance());
            Assert.Equal(SmartCameraErrors.Success, await SmartCameraHelper.SetScreenDistance(70));
            Assert.Equal(SmartCameraErrors.InvalidMediumDistance, await SmartCameraHelper.SetScreenDistance(0));
        }

        /// <summary>
        /// Runs once for each shoulder-surfing command. set picks the helper method that sends that
        /// command; the cast gives the conditional a delegate type, which bare method groups lack.
        /// </summary>
        [Theory]
        [InlineData(SmartCameraCommands.SET_SHOULDER_SURFING_NOTIFY)]
        [InlineData(SmartCameraCommands.SET_SHOULDER_SURFING_NOTIFY_PLUS_LEFT)]
        [InlineData(SmartCameraCommands.SET_SHOULDER_SURFING_ENHANCED_NOTIFY)]
        public async Task ShoulderSurfingEventsReachTheCallbackUntilTurnedOff(SmartCameraCommands command)
        {
            Func<bool, RpcProgressCallback, Task<RpcClientResult>> set =
                command == SmartCameraCommands.SET_SHOULDER_SURFING_NOTIFY ? SmartCameraHelper.SetShoulderSurfingNotify
                : command == SmartCameraCommands.SET_SHOULDER_SURFING_NOTIFY_PLUS_LEFT ? SmartCameraHelper.SetShoulderSurfingEnteredLeftNotify
                : (Func<bool, RpcProgressCallback, Task<RpcClientResult>>)SmartCameraHelper.SetShoulderSurfingEnhancedNotify;
            // A null callback is refused with ParameterInputFail, and nothing is subscribed, as
            // the status then shows.
            Assert.Equal(SmartCameraErrors.ParameterInputFail, (await set(true, null)).Status);
            Assert.Equal(0, (await SmartCameraHelper.GetM1Status()).ShoulderSurfintOnOff);

            // The collection lets the test wait up to 5000 ms for the callback, rather than racing
            // the notification.
            BlockingCollection<string> events = new BlockingCollection<string>();
            Assert.Equal(SmartCameraErrors.Success, (await set(true, events.Add)).Status);
            service.SendEvent(command, "entered");
            Assert.True(events.TryTake(out string text, 5000));
            Assert.Equal("entered", text);

            Assert.Equal(SmartCameraErrors.Success, (await set(false, null)).Status);
            // With the subscription removed, the service drops this event. A notification sent
            // earlier on the same pipe would come ahead of the GetM1Status reply, so the round
            // trip gives it time to land before the collection is checked.
            service.SendEvent(command, "left");
            await SmartCameraHelper.GetM1Status();
            Assert.Empty(events);
        }

        /// <summary>
        /// The expected cells imply 21 values per week and 3 per row: index 7 is row 2, column 1 of
        /// ThisWeek (7 = 2 * 3 + 1), and 28 = 21 + 7 is the same cell of LastWeek. Index 6, cell
        /// [2, 0], stays 0.
        /// </summary>
        [Fact]
        public async Task AccumulatedTimeIsSavedAndFilledIntoTwoWeeks()
        {
            service.SetUsage(7, 30);
            service.SetUsage(28, 45);
            Assert.Equal(SmartCameraErrors.Success, await SmartCameraHelper.SaveAccumulatedTime());
            // The connection is closed and the service rebuilt on the same file. The helper then
            // reconnects, and the values can reach it only through what SaveAccumulatedTime wrote
            // and the new constructor read back.
            SmartCameraHelper.CloseRPCConnection();
            service.Stop();
            service = new CameraService(usageFile);
            service.Start();

            ScreenTime screenTime = await SmartCameraHelper.GetAccumulatedTime();
            Assert.Equal(SmartCameraErrors.Success, screenTime.ReturnCode);
            Assert.Equal(30, screenTime.ThisWeek[2, 1]);
            Assert.Equal(45, screenTime.LastWeek[2, 1]);
            Assert.Equal(0, screenTime.ThisWeek[2, 0]);
        }

        [Fact]
        public async Task GesturesInTheMaskReachTheCallback()
        {
            BlockingCollection<string> gestures = new BlockingCollection<string>();
            ulong mask = SmartCameraConstants.UserGestureStop | SmartCameraConstants.UserGestureOkay;
            // Gestures need InitGesture first, or NotInitYet comes back. A non-zero mask also
            // needs a callback, or ParameterInputFail comes back.
            Assert.Equal(SmartCameraErrors.NotInitYet, (await SmartCameraHelper.SetGestureEnablingNotify(mask, gestures.Add)).Status);
            Assert.Equal(SmartCameraErrors.Success, await SmartCameraHelper.InitGesture());
            Assert.Equal(SmartCameraErrors.ParameterInputFail, (await SmartCameraHelper.SetGestureEnablingNotify(mask)).Status);
            Assert.Equal(SmartCameraErrors.Success, (await SmartCameraHelper.SetGestureEnablingNotify(mask, gestures.Add)).Status);

            // ThumbUp is outside the mask, so only Okay is sent. It arrives as the decimal text of
            // its bit.
            service.SendGesture(SmartCameraConstants.UserGestureThumbUp);
            service.SendGesture(SmartCameraConstants.UserGestureOkay);
            Assert.True(gestures.TryTake(out string gesture, 5000));
            Assert.Equal(SmartCameraConstants.UserGestureOkay.ToString(), gesture);

            // A mask of 0 needs no callback. It ends the subscription, and GestureOnOff drops to
            // 0.
            Assert.Equal(SmartCameraErrors.Success, (await SmartCameraHelper.SetGestureEnablingNotify(0)).Status);
            Assert.Equal(0, (await SmartCameraHelper.GetM1Status()).GestureOnOff);
        }

        /// <summary>
        /// With the service stopped, a call returning a code and a call returning RpcClientResult
        /// both give ConnectionBroken, and the failure is logged with its message. Starting the
        /// same service object again lets the helper reconnect.
        /// </summary>
        [Fact]
        public async Task UnreachableServiceGivesConnectionBrokenAndIsLogged()
        {
            using (FailureListener listener = new FailureListener())
            {
                SmartCameraHelper.CloseRPCConnection();
                service.Stop();
                Assert.Equal(SmartCameraErrors.ConnectionBroken, await SmartCameraHelper.Initial());
                Assert.Equal(SmartCameraErrors.ConnectionBroken, (await SmartCameraHelper.SetShoulderSurfingNotify(true, text => { })).Status);
                // Contains, not a full match, since other failures, such as the second call's, are
                // collected too.
                Assert.Contains((SmartCameraErrors.ConnectionBroken, "Connection broken"), listener.Failures);
            }
            service.Start();
            Assert.Equal(SmartCameraErrors.Success, await SmartCameraHelper.Initial());
        }

        /// <summary>
        /// Collects each Error-level event as its code and message, the two payload values that
        /// CommandFailed writes.
        /// </summary>
        private sealed class FailureListener : EventListener
        {
            public ConcurrentBag<(int, string)> Failures { get; } = new ConcurrentBag<(int, string)>();

            protected override void OnEventSourceCreated(EventSource eventSource)
            {
                // The name matches the EventSource attribute of ApplicationHelperEventSource, so
                // no other source is enabled.
                if (eventSource.Name == "Ixvevo-Bridge-ApplicationHelper")
                {
                    EnableEvents(eventSource, EventLevel.Error);
                }
            }

            protected override void OnEventWritten(EventWrittenEventArgs eventData)
            {
                Failures.Add(((int)eventData.Payload[0], (string)eventData.Payload[1]));
            }
        }
    }
}
