using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using AxACTIVEXLib;
using IXLAVO.Integriti.Integration.Interface;

namespace AxxonIntellectPlugin
{
    /// <summary>
    /// This Format class is used along with other messages in the HTTP => JSON body.
    /// 
    /// This format class is for the incoming 'PUSH' messages from Axxon in JSON format - NOT the returning 'PULL'
    /// 
    /// It corresponds to JSON values contained inside of the specified key in the larger message body.
    /// 
    /// This JSON is passed inside the key : ObjectStateChanged
    /// 
    /// </summary>
    [Serializable]
    public class AxxonIntellectObjectStateMessageParams
    {
        /// <summary>
        /// The public parameterless constructor lets serializers create the object before filling
        /// its properties.
        /// </summary>
        public AxxonIntellectObjectStateMessageParams() { }

        public string state { get; set; }

        public int objid { get; set; }

        public string objtype { get; set; }

        public AxxonIntellectObjectType ObjectType
        {
            get
            {
                AxxonIntellectObjectType type;
                // A null or unmatched objtype gives Unknown. A numeric string always parses, even
                // one naming no member: "2" gives CAM, and "99" gives the value 99, not Unknown.
                if (!Enum.TryParse(this.objtype, true, out type)) { return AxxonIntellectObjectType.Unknown; }
                return type;
            }
        }
    }

    /// <summary>
    /// This Format class is used along with other messages in the HTTP => JSON body.
    /// 
    /// This format class is for the incoming 'PUSH' messages from Axxon in JSON format - NOT the returning 'PULL'
    /// 
    /// It corresponds to JSON values contained inside of the specified key in the larger message body.
    /// 
    /// This JSON is passed inside the key : Record
    /// 
    /// </summary>
    [Serializable]
    public class AxxonIntellectRecordMessageParams
    {
        public AxxonIntellectRecordMessageParams() { }

        public int manual { get; set; }

        public int failed { get; set; }
    }

    /// <summary>
    /// This Format class is used along with other messages in the HTTP => JSON body.
    /// 
    /// This format class is for the incoming 'PUSH' messages from Axxon in JSON format - NOT the returning 'PULL'
    /// 
    /// It corresponds to JSON values contained inside of the specified key in the larger message body.
    /// 
    /// This JSON is passed inside the key : add_event_
    /// 
    /// </summary>
    [Serializable]
    public class AxxonIntellectAddEventMessageParams
    {
       
        public AxxonIntellectAddEventMessageParams() { }

        public string action { get; set; }
    }

    /// <summary>
    /// This Format class is used along with other messages in the HTTP => JSON body.
    /// 
    /// This format class is for the incoming 'PUSH' messages from Axxon in JSON format - NOT the returning 'PULL'
    /// 
    /// It corresponds to JSON values contained inside of the specified key in the larger message body.
    /// 
    /// This JSON is passed inside the key : NumberDetected
    /// 
    /// </summary>
    [Serializable]
    public class AxxonIntellectNumberDetectedMessageParams
    {
        public AxxonIntellectNumberDetectedMessageParams() { }

        public string _TRANSPORT_ID { get; set; }

        /// <summary>
        /// action is read into AxxonIntellectActionType, so the JSON value must be a member name or
        /// number. With Json.NET, a string naming no member fails the read rather than mapping to
        /// Unknown.
        /// </summary>
        public AxxonIntellectActionType action { get; set; }

        public string cam_name { get; set; }

        /// <summary>
        /// Json.NET reads byte[] properties such as car_img and plate_img from base64 strings.
        /// </summary>
        public byte[] car_img { get; set; }

        public long core_global { get; set; }

        public string date { get; set; }

        public long evcode { get; set; }

        public long fraction { get; set; }

        public long int_obj_id { get; set; }

        public long lpr_id { get; set; }

        public string lpr_type { get; set; }

        public string module { get; set; }

        public string param0 { get; set; }

        public string plate { get; set; }

        public long plate_bottom { get; set; }

        /// <summary>
        /// plate_guid must hold a GUID string, because any other text fails the read.
        /// </summary>
        public Guid plate_guid { get; set; }

        public long plate_id { get; set; }

        public byte[] plate_img { get; set; }

        public long plate_left { get; set; }

        public long plate_right { get; set; }

        public long plate_top { get; set; }

        public long plate_type { get; set; }

        public long plate_var_count { get; set; }

        public string slave_id { get; set; }

        public string time { get; set; }

        public long timestamp { get; set; }

        public string unicode_plate { get; set; }

        public string user_id { get; set; }

        public int validity { get; set; }
    }

    /// <summary>
    /// This Format class is used along with other messages in the HTTP => JSON body.
    /// 
    /// This format class is for the incoming 'PUSH' messages from Axxon in JSON format - NOT the returning 'PULL'
    /// 
    /// It corresponds to JSON values contained inside of the specified key in the larger message body.
    /// 
    /// This JSON is passed inside the key : LPRDetected
    /// 
    /// Important to note the embedded JSON within the embedded JSON with the key #json
    /// </summary>
    [Serializable]
    public class AxxonIntellectLPRDetectedMessageParams
    {
        public AxxonIntellectLPRDetectedMessageParams() { }

        /// <summary>
        /// direction is read directly here. AxxonIntellectLPRDetectedMessageJson repeats it for use
        /// after the nested JSON is parsed.
        /// </summary>
        public int direction { get; set; }

        //This JSON is WITHIN the JSON body that is normally unescaped from the PUSH server output
        public string anpr { get; set; }

        //This is the less regular and more potentially unstable form of JSON. 
        //It contains a lot more data about the capture than the main structure.
        public string json { get; set; }
    }
    /// <summary>
    /// This format class is used to convert any sub JSON to this explicit message structure
    /// </summary>
    [Serializable]
    public class AxxonIntellectLPRDetectedMessageJson
    {
        public AxxonIntellectLPRDetectedMessageJson() { }

        public int direction { get; set; }

        /// <summary>
        /// hypotheses stays null when the key is absent, so readers must check it before indexing.
        /// </summary>
        public Hypotheses[] hypotheses { get; set; }

        public string timeBegin { get; set; }

        public string timeEnd { get; set; }
    }

    /// <summary>
    /// Holds one plate reading from the nested LPR JSON.
    /// </summary>
    [Serializable]
    public class Hypotheses
    {
        public Hypotheses()
        {

        }

        public int oCRQuality { get; set; }

        public string plateCountry { get; set; }

        public string plateFull { get; set; }

        public float[] plateRectangle { get; set; }

        public string timeBest { get; set; }

    }

    /// <summary>
    /// This Format class is used along with other messages in the HTTP => JSON body.
    /// 
    /// This format class is for the incoming 'PUSH' messages from Axxon in JSON format - NOT the returning 'PULL'
    /// 
    /// It corresponds to JSON values contained inside of the specified key in the larger message body.
    /// 
    /// This JSON is passed inside the key : ObjectConfigChanged
    /// 
    /// </summary>
    [Serializable]
    public class AxxonIntellectObjectConfigMessageParams
    {
        public AxxonIntellectObjectConfigMessageParams() { }

        public int objid { get; set; }

        public string objname { get; set; }

        public string objtype { get; set; }

        public AxxonIntellectObjectType ObjectType
        {
            get
            {
                AxxonIntellectObjectType type;
                // The getter applies the same rules as in AxxonIntellectObjectStateMessageParams:
                // case is ignored, numeric strings always parse, and anything else gives Unknown.
                if (!Enum.TryParse(this.objtype, true, out type)) { return AxxonIntellectObjectType.Unknown; }
                return type;
            }
        }

        public int cam_num { get; set; }

        public string cam_name { get; set; }
    }
}
