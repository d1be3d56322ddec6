using System.Threading.Tasks;
using BridgeCommonAPI;
using Ixvevo.Bridge.Client.SDKs.SmartCameraSdk.Constants;
using Ixvevo.Bridge.Logging;
using Newtonsoft.Json.Linq;

namespace Ixvevo.Bridge.Client.Utils
{
    public static class RpcClientUtil
    {
        /// <summary>
        /// Opens the connection and sends one command. T is int for the command's code, or JToken
        /// for the reply as {"returnCode": code, "returnData": data}. A failing code is logged.
        /// </summary>
        public static async Task<T> RunCustomCapabilityCommandAsync<T>(RpcClient client, UtilHelper utilHelper, ApplicationHelperEventSource logger, string serviceName, string input, uint command)
        {
            int status = client.OpenConnection();
            RpcClientResult result = status == 0
                ? await client.ExecuteCommandAsync(serviceName, command, input, null)
                : new RpcClientResult() { Status = status };
            if (result.Status != SmartCameraConstants.ReturnCodeSuccess)
            {
                utilHelper.LogError(result.Status);
            }
            if (typeof(T) == typeof(int))
            {
                return (T)(object)result.Status;
            }
            return (T)(object)new JObject
            {
                [SmartCameraConstants.ReturnCodeJsonName] = result.Status,
                [SmartCameraConstants.ReturnDataJsonName] = string.IsNullOrEmpty(result.Message) ? new JArray() : JToken.Parse(result.Message)
            };
        }
    }
}
