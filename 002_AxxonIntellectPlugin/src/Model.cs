/*
 * Defines the command payloads, the incoming message and the camera record used by the Axxon
 * Intellect plugin. Each command class derives from BaseCommand, and XmlSerializer can write and
 * read it through a BaseCommand reference. The attributes on their properties supply a label, help
 * text and category for each editable value. AxxonIntellectMessage keeps the raw strings it is
 * given and converts them into typed enums and display text only when read. AxxonIntellectCamera
 * holds per-camera values plus an optional link to a licence plate recognition object.
 */
using AxxonIntellectSupport;
using IXLAVO.Integration.Util;
using IXLAVO.Integriti.Integration.Interface;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace AxxonIntellectPlugin
{
    /// <summary>
    /// XmlSerializer only recognises derived types that are declared here, when it works through a
    /// BaseCommand reference. A new command subclass that is missing from this list fails to
    /// serialize or deserialize as BaseCommand.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(AxxonIntellectAddCameraToMonitorBaseCommand))]
    [XmlInclude(typeof(AxxonIntellectSendCommandCommand))]
    [XmlInclude(typeof(AxxonIntellectAddCameraToMonitorCommand))]
    [XmlInclude(typeof(AxxonIntellectPtzCommandData))]
    [XmlInclude(typeof(AxxonIntellectActivateMacroCommand))]
    public class BaseCommand
    {

    }

    [Serializable]
    public class AxxonIntellectAddCameraToMonitorBaseCommand : BaseCommand
    {
        [AxxonDisplayName("Select the Id of the Axxon Intellect monitor to add the selected camera to")]
        [DisplayNameAttr("Monitor Id")]
        [CategoryAttr("Command Details")]
        public int MonitorId { get; set; }

    }

    /// <summary>
    /// Inherits MonitorId, so a serialized instance carries both the monitor id and the camera id.
    /// </summary>
    [Serializable]
    public class AxxonIntellectAddCameraToMonitorCommand : AxxonIntellectAddCameraToMonitorBaseCommand
    {
        [AxxonDisplayName("Select the Id of the camera to add to the selected Axxon Intellect monitor.")]
        [DisplayNameAttr("Camera Id")]
        [CategoryAttr("Command Details")]
        public int CameraId { get; set; }
    }

    [Serializable]
    public class AxxonIntellectActivateMacroCommand : BaseCommand
    {
        [AxxonDisplayName("Select the Id of the Macro to activate on the Axxon Intellect server.")]
        [DisplayNameAttr("Macro Id")]
        [CategoryAttr("Command Details")]
        public int MacroId { get; set; }
    }

    [Serializable]
    public class AxxonIntellectSendCommandCommand : BaseCommand
    {
        /// <summary>
        /// Starting with an empty list means callers can add parameters straight away without a
        /// null check.
        /// </summary>
        public AxxonIntellectSendCommandCommand()
        {
            Parameters = new List<AxxonIntellectParameter>();
        }

        [AxxonDisplayName("Select the Id of the Axxon Intellect object to perform the selected action on.")]
        [DisplayNameAttr("Object Id")]
        [CategoryAttr("Command Details")]
        public string ObjectId { get; set; }

        [AxxonDisplayName("Select the type of the Axxon Intellect object to perform the selected action on.")]
        [DisplayNameAttr("Intellect Object Type")]
        [CategoryAttr("Command Details")]
        public AxxonIntellectObjectType ObjectType { get; set; }

        [AxxonDisplayName("Select the name of the action to perform on the selected Axxon Intellect object.")]
        [DisplayNameAttr("Action")]
        [CategoryAttr("Command Details")]
        public string Action { get; set; }

        [AxxonDisplayName("Select the parameters to send along with the selected along.")]
        [DisplayNameAttr("Parameters")]
        [CategoryAttr("Command Details")]
        public List<AxxonIntellectParameter> Parameters { get; set; }
    }

    [Serializable]
    public class AxxonIntellectParameter
    {
        [AxxonDisplayName("The name of the parameter to send to the action")]
        [DisplayNameAttr("Parameter Name")]
        [CategoryAttr("Parameter Details")]
        public string Name { get; set; }

        [AxxonDisplayName("The value of the parameter to send to the action")]
        [DisplayNameAttr("Parameter Value")]
        [CategoryAttr("Parameter Details")]
        public string Value { get; set; }
    }

    [Serializable]
    public class AxxonIntellectPtzCommandData : BaseCommand
    {
        [AxxonDisplayName("The of the Ptz Preset/Pattern to run on the selected camera")]
        [DisplayNameAttr("Ptz Id")]
        [CategoryAttr("Command Details")]
        public int PtzId { get; set; }
    }

    [Serializable]
    public class AxxonIntellectMessage
    {
        public string Id { get; set; }
        /// <summary>
        /// Returns 0 when Id is null, empty, non-numeric or outside the int range. For example,
        /// "42" gives 42 and "cam7" gives 0, so a genuine id of 0 cannot be told apart from a
        /// failed parse.
        /// </summary>
        public int IdInt { get { if (!int.TryParse(Id, out int idint)) return 0; return idint; } }
        public JToken Params { get; set; }
        public string Action { get; set; }
        /// <summary>
        /// Worked out again on every read from the current Action string, with nothing cached.
        /// </summary>
        public AxxonIntellectActionType ActionType
        {
            get
            {
                // The parse ignores case, and a null Action falls to Unknown. Enum.TryParse also
                // accepts numeric text, so "99" succeeds even if no member has that value.
                if (!Enum.TryParse(Action, true, out AxxonIntellectActionType actionType))
                    return AxxonIntellectActionType.Unknown;
                return actionType;
            }
        }

        /// <summary>
        /// When the action is not recognised, the raw Action text is shown instead, so unknown
        /// actions still display something and never show the Unknown label.
        /// </summary>
        public string UserReadableActionType => ActionType == AxxonIntellectActionType.Unknown ? Action : ActionType.EnumListDisplayValue();
        public string Type { get; set; }

        public AxxonIntellectObjectType ObjectType
        {
            get
            {
                // Follows the same rules as ActionType: the parse ignores case, null or unparsable
                // text gives Unknown, and numeric strings are accepted.
                if (!Enum.TryParse(Type, true, out AxxonIntellectObjectType objectType))
                    return AxxonIntellectObjectType.Unknown;
                return objectType;
            }
        }
        /// <summary>
        /// Falls back to the raw Type string when the object type is not recognised.
        /// </summary>
        public string UserReadableObjectType => ObjectType == AxxonIntellectObjectType.Unknown ? Type : ObjectType.EnumListDisplayValue();
        public string Result { get; set; }
        public string OperationId { get; set; }
        public JToken Data { get; set; }
    }

    [Serializable]
    public class AxxonIntellectCamera
    {
        public int int_obj_id { get; set; }
        public string name { get; set; }
        public int is_alarmed { get; set; }
        public int is_armed { get; set; }
        public int is_detached { get; set; }
        public int is_recorded { get; set; }
        public int is_ring { get; set; }
        public string telemetry_id { get; set; }
        public string UId { get; set; }

        /// <summary>
        /// Nullable, so a camera with no associated recognition object stays null rather than 0.
        /// </summary>
        [AxxonDisplayName("Enter the Id of the VITLPR object associated with this camera in the Axxon Intellect server. The Id of the VITLPR object can be found in the Axxon Intellect Server Software in the hardware tab under the VITLPR's properties.")]
        [DisplayNameAttr("Associated VITLPR Id")]
        [Display(GroupName = "License Plate Recognition/")]
        [CategoryAttr("License Plate Recognition")]
        public int? VITLPRId { get; set; }

        /// <summary>
        /// The parameters of a camera that has none stored.
        /// </summary>
        /// <returns>A camera with no values set</returns>
        public static AxxonIntellectCamera DefaultParameterValues()
        {
            // Every property keeps its default: numbers 0, strings null and VITLPRId null.
            return new AxxonIntellectCamera();
        }
    }
}
