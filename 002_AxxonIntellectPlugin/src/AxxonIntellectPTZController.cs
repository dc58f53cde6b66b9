using AxACTIVEXLib;
using AxxonIntellectSupport;
using IXLAVO.Integration.Util;
using IXLAVO.Integriti.DbObjects;
using IXLAVO.Integriti.Integration.Interface;
using System;
using System.Linq;
using IXLAVO.Integriti.Integration.Interface.InterfaceTypes;

namespace AxxonIntellectPlugin
{
    /// <summary>
    /// Turns a PTZ request into a raw Axxon Intellect text command. It sends the command through
    /// the given connection: an AxCamMonitor control if it is one, otherwise an IidkClient.
    /// </summary>
    public static class AxxonIntellectPTZController
    {
        /// <summary>
        /// This will send a PTZ command using the SendRawMessage command on the AV or IDK Command.
        /// </summary>
        /// <param name="loggingOracle"></param>
        /// <param name="request"></param>
        /// <param name="connection"></param>
        /// <param name="camera"></param>
        public static void SendPTZCommand(LoggingOracle loggingOracle, AdvancedCCTVPtzControlRequest request, object connection, AxxonIntellectCamera camera)
        {
            // The order matters. Presets and Home are tried first, then continuous moves, then
            // stepwise moves. A preset that cannot be resolved still counts as handled, so it
            // never falls through to a movement command.
            if (ProcessPresetCommand(loggingOracle, request, connection, camera.telemetry_id))
            {
                return;
            }

            if (ProcessContinuousMovement(loggingOracle, request, connection, camera.telemetry_id))
            {
                return;
            }
            
            // Reached only when the request is not continuous or its command had no continuous
            // mapping. An unmapped command here throws.
            ProcessDigitalMovement(loggingOracle, request, connection, camera.telemetry_id);
        }

        /// <summary>
        /// This will process digital movement, there is no absolute X and Y with this method.
        /// </summary>
        /// <param name="loggingOracle"></param>
        /// <param name="request"></param>
        /// <param name="connection"></param>
        /// <param name="camera"></param>
        private static void ProcessDigitalMovement(LoggingOracle loggingOracle, AdvancedCCTVPtzControlRequest request, object connection, string camera)
        {
            var movementDirection = string.Empty;
            var command = string.Empty;

            // Maps each command to the DIRECTION argument. The four straight directions are
            // literals, and the rest come from the string table.
            switch (request.Command)
            {
                case PtzCommand.TiltUpLeft:
                    movementDirection = StringTable.ReadString(4649);
                    break;
                case PtzCommand.TiltUp:
                    movementDirection = "up";
                    break;
                case PtzCommand.TiltUpRight:
                    movementDirection = StringTable.ReadString(4669);
                    break;
                case PtzCommand.PanLeft:
                    movementDirection = "left";
                    break;
                case PtzCommand.PanRight:
                    movementDirection = "right";
                    break;
                case PtzCommand.TiltDownLeft:
                    movementDirection = StringTable.ReadString(4706);
                    break;
                case PtzCommand.TiltDown:
                    movementDirection = "down";
                    break;
                case PtzCommand.TiltDownRight:
                    movementDirection = StringTable.ReadString(4734);
                    break;
                case PtzCommand.ZoomIn:
                    movementDirection = StringTable.ReadString(4755);
                    break;
                case PtzCommand.ZoomOut:
                    movementDirection = StringTable.ReadString(4770);
                    break;
                case PtzCommand.FocusIn:
                    movementDirection = StringTable.ReadString(4787);
                    break;
                case PtzCommand.FocusOut:
                    movementDirection = StringTable.ReadString(4804);
                    break;
                case PtzCommand.IrisOpen:
                    movementDirection = StringTable.ReadString(4823);
                    break;
                case PtzCommand.IrisClose:
                    movementDirection = StringTable.ReadString(4844);
                    break;
                default:
                    // Unsupported commands throw instead of returning, because this is the last
                    // handler SendPTZCommand tries.
                    throw new Exception(string.Format("I cannot work out what the camera command is: {0}, Axxon Intellect Camera {1}", request.Command, request.CameraDeviceID.ToSafeString()));
            }

            // For example, telemetry_id "3" with TiltUp sends "START_CAMERA_MOVEMENT 3 DIRECTION
            // up".
            command = string.Format("START_CAMERA_MOVEMENT {0} DIRECTION {1}", camera, movementDirection);

            // The connection must be an AxCamMonitor or an IidkClient. Any other type reaches
            // SendIdkRawMessage as null.
            if (connection is AxCamMonitor camMonitor)
            {
                camMonitor.SendRawMessage(command);
            }
            else
            {
                IdkOperations.SendIdkRawMessage(connection as IidkClient, command);
            }
        }

        /// <summary>
        /// This will process continuous movement, it can move in any direction, but it is only this simple.
        /// </summary>
        /// <param name="loggingOracle"></param>
        /// <param name="request"></param>
        /// <param name="connection"></param>
        /// <param name="camera"></param>
        private static bool ProcessContinuousMovement(LoggingOracle loggingOracle, AdvancedCCTVPtzControlRequest request, object connection, string camera)
        {
            // Returning false is not an error: it passes the request on to the stepwise handler.
            if (!request.IsContinuousMovement())
            {
                return false;
            }

            var movementDirection = string.Empty;
            var command = string.Empty;

            // Directions take a "continuous " prefix. Zoom, focus and iris instead take a
            // string-table word followed by in, out, open or close.
            switch (request.Command)
            {
                case PtzCommand.TiltUpLeft:
                    movementDirection = "continuous " + StringTable.ReadString(4649);
                    break;
                case PtzCommand.TiltUp:
                    movementDirection = "continuous up";
                    break;
                case PtzCommand.TiltUpRight:
                    movementDirection = "continuous " + StringTable.ReadString(4669);
                    break;
                case PtzCommand.PanLeft:
                    movementDirection = "continuous left";
                    break;
                case PtzCommand.PanRight:
                    movementDirection = "continuous right";
                    break;
                case PtzCommand.TiltDownLeft:
                    movementDirection = "continuous " + StringTable.ReadString(4706);
                    break;
                case PtzCommand.TiltDown:
                    movementDirection = "continuous down";
                    break;
                case PtzCommand.TiltDownRight:
                    movementDirection = "continuous " + StringTable.ReadString(4734);
                    break;
                case PtzCommand.ZoomIn:
                    movementDirection = StringTable.ReadString(5266) + " in";
                    break;
                case PtzCommand.ZoomOut:
                    movementDirection = StringTable.ReadString(5266) + " out";
                    break;
                case PtzCommand.FocusOut:
                    movementDirection = StringTable.ReadString(5285) + " out";
                    break;
                case PtzCommand.FocusIn:
                    movementDirection = StringTable.ReadString(5285) + " in";
                    break;
                case PtzCommand.IrisClose:
                    movementDirection = StringTable.ReadString(5306) + " close";
                    break;
                case PtzCommand.IrisOpen:
                    movementDirection = StringTable.ReadString(5306) + " open";
                    break;
                default:
                    // Not a continuous move command, we aren't processing here.
                    return false;
            }

            command = string.Format("START_CAMERA_MOVEMENT {0} DIRECTION {1}", camera, movementDirection);

            if (connection is AxCamMonitor camMonitor)
            {
                camMonitor.SendRawMessage(command);
            }
            else
            {
                IdkOperations.SendIdkRawMessage(connection as IidkClient, command);
            }

            // True tells SendPTZCommand that the request was consumed here.
            return true;
        }

        /// <summary>
        /// This will process the preset command.
        /// </summary>
        /// <param name="loggingOracle"></param>
        /// <param name="request"></param>
        /// <param name="connection"></param>
        /// <param name="camera"></param>
        private static bool ProcessPresetCommand(LoggingOracle loggingOracle, AdvancedCCTVPtzControlRequest request, object connection, string camera)
        {
            int presetNum;

            // Only PresetGoTo and Home are handled. False lets the movement handlers try.
            switch (request.Command)
            {
                case PtzCommand.PresetGoTo:
                    presetNum = FindPresetById(loggingOracle, request.CameraDeviceID, connection, request.Preset);
                    // Negative means the preset identifier was rejected. It is already logged, and
                    // returning true stops the request from being treated as a move.
                    if (presetNum < 0)
                    {
                        return true;
                    }
                    break;
                case PtzCommand.Home:
                    // Home is sent as preset 1.
                    presetNum = 1;
                    break;
                default:
                    return false;
            }

            // This is the command in Axxon Intellect.
            // GOTO_PRESET <Camera (String)> <presetId (Int)>

            var command = string.Format("GOTO_PRESET {0} {1}", camera, presetNum);

            // The connection must be an AxCamMonitor or an IidkClient, as in the movement
            // handlers.
            if (connection is AxCamMonitor camMonitor)
            {
                camMonitor.SendRawMessage(command);
            }
            else
            {
                IdkOperations.SendIdkRawMessage(connection as IidkClient, command);
            }

            return true;
        }

        /// <summary>
        /// This will find the preset from the device.
        /// </summary>
        /// <param name="loggingOracle"></param>
        /// <param name="device"></param>
        /// <param name="connection"></param>
        /// <param name="presetIdentifier"></param>
        /// <returns></returns>
        public static int FindPresetById(LoggingOracle loggingOracle, DeviceInfo device, object connection, string presetIdentifier)
        {
            // If it is a preset index, just return it instead of searching.
            if (int.TryParse(presetIdentifier, out int presetIndex) && 0 <= presetIndex)
            {
                return presetIndex;
            }

            // Anything that is not a non-negative integer is rejected here; no lookup by name is
            // done. For example, "7" gives 7, "0" gives 0, and "-2" or "Gate" gives -1.
            loggingOracle.LogErrorMessage("Cannot work interpret preset: {0} and device {1}.", presetIdentifier, device);

            // -1 is the rejection value that ProcessPresetCommand checks for.
            return -1;
        }

        /// <summary>
        /// This will execute digital PTZ commands.  Digital PTZ is a PTZ command that is applied to the video stream directly.
        /// This is designed for PTZ camera's but does not actually move the physical camera.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="deviceId"></param>
        /// <param name="camMonitor"></param>
        public static void DoDigitalPtzCommand(PtzCommand command, Guid deviceId, AxCamMonitor camMonitor)
        {
            // We are setting the Ptz to be executed here, we have the deviceId, so we can just execute the PTZ commands.

            string action = "";
            // Diagonals are sent as two separate events, vertical first. TiltDownRight sends
            // ".../generate_event/down" and then ".../generate_event/right".
            string secondAction = "";

            switch (command)
            {
                case PtzCommand.TiltUpLeft:
                    action = "up";
                    secondAction = "left";
                    break;
                case PtzCommand.TiltUp:
                    action = "up";
                    break;
                case PtzCommand.TiltUpRight:
                    action = "up";
                    secondAction = "right";
                    break;
                case PtzCommand.PanLeft:
                    action = "left";
                    break;
                case PtzCommand.PanRight:
                    action = "right";
                    break;
                case PtzCommand.TiltDownLeft:
                    action = "down";
                    secondAction = "left";
                    break;
                case PtzCommand.TiltDown:
                    action = "down";
                    break;
                case PtzCommand.TiltDownRight:
                    action = "down";
                    secondAction = "right";
                    break;
                case PtzCommand.ZoomIn:
                    action = StringTable.ReadString(4755);
                    break;
                case PtzCommand.ZoomOut:
                    action = StringTable.ReadString(4770);
                    break;
                default:
                    // Focus, iris, preset and any other commands not listed are ignored without an
                    // error.
                    return;
            }

            // This is how the PTZ will be executed, we are executing it separately, this can be more than one command at a time.
            if (!string.IsNullOrWhiteSpace(action))
            {
                camMonitor.DoReactMonitor(string.Format("ptz_analog/{0}/generate_event/{1}", deviceId, action));
            }

            if (!string.IsNullOrWhiteSpace(secondAction))
            {
                camMonitor.DoReactMonitor(string.Format("ptz_analog/{0}/generate_event/{1}", deviceId, secondAction));
            }
        }
    }
}
