/*
 * Reads the device's timestamps in the exact invariant-culture form "MM/dd/yy - HH:mm:ss". A null
 * or non-matching value gives DateTime.MinValue instead of throwing. Writing throws
 * NotSupportedException, so the converter is read-only.
 */
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using System;
using System.Globalization;

namespace Client.IssueArea.Converters
{
    public class PlatformDateTimeConverter: DateTimeConverterBase
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.Value != null && DateTime.TryParseExact(reader.Value.ToString(), "MM/dd/yy - HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
            {
                return date;
            }
            return DateTime.MinValue;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
