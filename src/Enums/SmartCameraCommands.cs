/*
 * Numbers the commands that SmartCameraHelper sends to SmartCameraService. Each value is cast to
 * uint and passed as the command id, so renumbering a member changes which command the service
 * receives. Related commands share a numeric range, such as 32 to 38 for screen distance and 48 to
 * 50 for shoulder surfing, with gaps left between ranges.
 */
namespace Ixvevo.Bridge.Client.SDKs.SmartCameraSdk.Enums
{
    public enum SmartCameraCommands
    {
        M1_START = 0,
        M1_STOP = 1,

        SET_HUMAN_PRESENCE_ON_OFF = 8,

        SET_SCREEN_TIME_NOTIFY = 16,
        SET_SCREEN_TIME_CLOCK = 17,
        SET_SCREEN_DISTANCE_NOTIFY = 32,
        SET_SCREEN_MEDIUM_DISTANCE = 33,                // Unsupported on extended distance feature.
        GET_SCREEN_DISTANCE = 34,
        GET_SCREEN_MEDIUM_DISTANCE = 35,                // Unsupported on extended distance feature.
        INITIAL_EXTENDED_DISTANCE_FEATURE = 36,
        SET_SCREEN_MEDIUM_DISTANCE_BY_NUM = 37,         // New in extended distance feature.
        SET_SCREEN_DISTANCE_FULL_NOTIFY = 38,

        SET_SHOULDER_SURFING_NOTIFY = 48,
        SET_SHOULDER_SURFING_NOTIFY_PLUS_LEFT = 49,
        SET_SHOULDER_SURFING_ENHANCED_NOTIFY = 50,

        GET_M1_STATUS = 64,
        GET_M1_DLL_VER = 65,

        SAVE_ACCUMULATED_TIME = 80,
        GET_ACCUMULATED_TIME = 81,

        INIT = 96,
        INIT_GESTURE = 97,
        SET_GESTURE_FEATURES = 112,

        SET_WOA = 113,

        SET_DAYLIGHT_SAVING = 114
    }
}
