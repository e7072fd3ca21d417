/*
 * Shape of the device's info reply. Several keys contain spaces and must match exactly. The two
 * timestamps pass through PlatformDateTimeConverter, so an unparseable value becomes
 * DateTime.MinValue instead of failing the whole response.
 */
using Client.IssueArea.Converters;
using Newtonsoft.Json;
using System;

namespace Client.IssueArea.Models
{
    public class PlatformResponse
    {
        [JsonProperty("state")]
        public Enums.PlatformState State { get; set; }
        [JsonProperty("last activation"), JsonConverter(typeof(PlatformDateTimeConverter))]
        public DateTime LastActivation { get; set; }
        [JsonProperty("last order_number_update"), JsonConverter(typeof(PlatformDateTimeConverter))]
        public DateTime LastOrderNumberUpdate { get; set; }
        [JsonProperty("order_number")]
        public string OrderNumber { get; set; }
        [JsonProperty("text")]
        public string Text { get; set; }
        [JsonProperty("last color")]
        public int Color { get; set;  }
        [JsonProperty("last effect")]
        public int Effect { get; set; }
    }
}
