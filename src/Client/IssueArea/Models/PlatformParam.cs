/*
 * Body posted by SetInfo. Its four values serialize under the keys order_number, text, color and
 * effect, and the only constructor requires all four.
 */
using Newtonsoft.Json;

namespace Client.IssueArea.Models
{
    public class PlatformParam
    {
        [JsonProperty("order_number")]
        public string OrderNumber { get; set; }
        [JsonProperty("text")]
        public string Text { get; set; }
        [JsonProperty("color")]
        public int Color { get; set; }
        [JsonProperty("effect")]
        public int Effect { get; set; }

        public PlatformParam(string orderNumber, string text, int color, int effect)
        {
            OrderNumber = orderNumber;
            Text = text;
            Color = color;
            Effect = effect;
        }
    }
}
