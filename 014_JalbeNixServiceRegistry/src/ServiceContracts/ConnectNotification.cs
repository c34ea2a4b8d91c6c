/*
 * Data carried by an inspection notification: what happened, and to which order position, article
 * and roll.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public class ConnectNotificationBase
    {
        public ConnectNotificationType NotificationType;
        public string OrderID;
        public string OrderDescription;
        public int Pos;
        public ConnectArticleBase Article;
        public ConnectRollBase Roll;
    }

    /// <summary>
    /// Values are powers of two so they can be combined; the Waste_ names reuse the auto-waste
    /// bits, and names are written to JSON as strings.
    /// </summary>
    [Flags]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ConnectNotificationType
    {
        None = 0,
        InspectionStart = 1,
        InspectionStop = 2,
        ProductionStart = 4,
        ProductionStop = 8,
        AutoWasteStart = 16,
        AutoWasteStop = 32,
        Waste_SwitchOn = AutoWasteStart,
        Waste_SwitchOff = AutoWasteStop
    }
}
