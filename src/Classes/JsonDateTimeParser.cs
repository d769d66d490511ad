using System;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace TimeRecorder.Classes
{
    /// <summary>
    /// Reads with the current culture's DateTime parsing. Writes the round-trip format ("O"), which
    /// keeps fractions of a second and which that parsing reads under any culture.
    /// </summary>
    internal class JsonDateTimeParser : JsonConverter<DateTime>
    {
        public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            return DateTime.Parse(reader.GetString());
        }

        public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(value.ToString("O"));
        }
    }
}
