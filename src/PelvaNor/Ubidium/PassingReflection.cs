#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace PelvaNor.Ubidium {

  /// <summary>Holder for reflection information generated from Ubidium/proto/passing.proto</summary>
  public static class PassingReflection {

    #region Descriptor
    /// <summary>File descriptor for Ubidium/proto/passing.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs once, before the first read of Descriptor. If it throws, every later access to this
    /// class throws TypeInitializationException.
    /// </summary>
    static PassingReflection() {
      // The base64 text is a serialized FileDescriptorProto, split into chunks and rejoined by
      // Concat. It must stay consistent with the field and oneof names passed below.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChtVYmlkaXVtL3Byb3RvL3Bhc3NpbmcucHJvdG8SEnJhY2VyZXN1bHQudWJp",
            "ZGl1bRoadWJpZGl1bS9wcm90by9jb21tb24ucHJvdG8aH3ViaWRpdW0vcHJv",
            "dG8vdHJhbnNwb25kZXIucHJvdG8izwUKB1Bhc3NpbmcSCgoCaWQYASABKAQS",
            "KgoCbm8YAiABKAsyHi5yYWNlcmVzdWx0LnViaWRpdW0uUGFzc2luZy5ObxIs",
            "CgNzcmMYAyABKAsyHy5yYWNlcmVzdWx0LnViaWRpdW0uUGFzc2luZy5TcmMS",
            "NAoLdHJhbnNwb25kZXIYBCABKAsyHy5yYWNlcmVzdWx0LnViaWRpdW0uVHJh",
            "bnNwb25kZXISJgoEdGltZRgFIAEoCzIYLnJhY2VyZXN1bHQudWJpZGl1bS5U",
            "aW1lEgwKBGhpdHMYBiABKA0SDAoEcnNzaRgHIAEoBRIzCghsb2NhdGlvbhgI",
            "IAEoCzIcLnJhY2VyZXN1bHQudWJpZGl1bS5Mb2NhdGlvbkgBiAEBEjgKBmFj",
            "dGl2ZRgKIAEoCzImLnJhY2VyZXN1bHQudWJpZGl1bS5QYXNzaW5nLkFjdGl2",
            "ZURhdGFIABI6CgdwYXNzaXZlGAsgASgLMicucmFjZXJlc3VsdC51YmlkaXVt",
            "LlBhc3NpbmcuUGFzc2l2ZURhdGFIABI4CgZtYXJrZXIYDSABKAsyJi5yYWNl",
            "cmVzdWx0LnViaWRpdW0uUGFzc2luZy5NYXJrZXJEYXRhSAAaHgoCTm8SDAoE",
            "ZmlsZRgBIAEoDRIKCgJubxgCIAEoDRpICgNTcmMSEQoJZGV2aWNlX2lkGAEg",
            "ASgJEhMKC2RldmljZV9uYW1lGAIgASgJEg0KBWlucHV0GAMgASgJEgoKAm5v",
            "GAQgASgNGkEKCkFjdGl2ZURhdGESEQoJbG9vcF9vbmx5GAEgASgIEg8KB2xv",
            "b3BfaWQYAiABKA0SDwoHY2hhbm5lbBgDIAEoDRoNCgtQYXNzaXZlRGF0YRou",
            "CgpNYXJrZXJEYXRhEg8KB2xvb3BfaWQYAiABKA0SDwoHY2hhbm5lbBgDIAEo",
            "DUIGCgRkYXRhQgsKCV9sb2NhdGlvbkIpWhJyYWNlcmVzdWx0L3ViaWRpdW2q",
            "AhJSYWNlUmVzdWx0LlViaWRpdW1iBnByb3RvMw=="));
      // The dependency descriptors are read first, which forces their static constructors to run
      // so this file can resolve the message types it uses from them. The name arrays and nested
      // type infos must follow the order of fields, oneofs and nested messages in the descriptor,
      // or CLR properties get bound to the wrong fields. PassiveData passes null because it has no
      // fields.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::PelvaNor.Ubidium.CommonReflection.Descriptor, global::PelvaNor.Ubidium.TransponderReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::PelvaNor.Ubidium.Passing), global::PelvaNor.Ubidium.Passing.Parser, new[]{ "Id", "No", "Src", "Transponder", "Time", "Hits", "Rssi", "Location", "Active", "Passive", "Marker" }, new[]{ "Data", "Location" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::PelvaNor.Ubidium.Passing.Types.No), global::PelvaNor.Ubidium.Passing.Types.No.Parser, new[]{ "File", "No_" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PelvaNor.Ubidium.Passing.Types.Src), global::PelvaNor.Ubidium.Passing.Types.Src.Parser, new[]{ "DeviceId", "DeviceName", "Input", "No" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PelvaNor.Ubidium.Passing.Types.ActiveData), global::PelvaNor.Ubidium.Passing.Types.ActiveData.Parser, new[]{ "LoopOnly", "LoopId", "Channel" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PelvaNor.Ubidium.Passing.Types.PassiveData), global::PelvaNor.Ubidium.Passing.Types.PassiveData.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::PelvaNor.Ubidium.Passing.Types.MarkerData), global::PelvaNor.Ubidium.Passing.Types.MarkerData.Parser, new[]{ "LoopId", "Channel" }, null, null, null, null)})
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
