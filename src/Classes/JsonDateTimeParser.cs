using System;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace TimeRecorder.Classes
{
    /// <summary>
    /// Both directions use the current culture's default DateTime format. Values must be read under
    /// the same culture they were written with.
    /// </summary>
    internal class JsonDateTimeParser : JsonConverter<DateTime>
    {
        public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            return DateTime.Parse(reader.GetString());
        }

        public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(value.ToString());
        }
    }
}
