#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Syvilor.Ftd.Fields {

  /// <summary>Holder for reflection information generated from fields.proto</summary>
  public static class FieldsReflection {
    #region Descriptor
    /// <summary>File descriptor for fields.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // The first read of this getter runs the static constructor, so a caller never sees the
      // field before it is assigned. If that constructor throws, this read and every later read in
      // the process fail with TypeInitializationException and never return null. After that, every
      // read returns the same cached instance.
      get { return descriptor; }
    }
    /// <summary>
    /// Only the static constructor assigns this field. The runtime runs that constructor once and
    /// guards it against concurrent first access, so every thread shares one descriptor and nothing
    /// here rebuilds or swaps it later.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// An explicit static constructor makes the type initialize on first access to any static
    /// member, not at an earlier point the runtime might choose. The two steps must stay in this
    /// order: the bytes are decoded first, because the descriptor is built from them. Any exception
    /// in either step surfaces to the first reader as a TypeInitializationException wrapping the
    /// cause.
    /// </summary>
    static FieldsReflection() {
      // The chunks are joined without separators into one base64 text and decoded into the
      // serialized descriptor. The split into lines is only layout, and the joined text must stay
      // byte for byte intact. An invalid character or bad padding makes FromBase64String throw
      // FormatException. Altered but still valid base64 gives bytes that no longer agree with the
      // type table below. These bytes and that table have to change together, so they are produced
      // together from fields.proto rather than edited by hand.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CgxmaWVsZHMucHJvdG8SGWNvbS55b29taWdyb3VwLmZ0ZC5maWVsZHMiRAoW",
            "RnRkY0Rpc3NlbWluYXRpb25GaWVsZBIWCg5TZXF1ZW5jZVNlcmllcxgBIAEo",
            "BRISCgpTZXF1ZW5jZU5vGAIgASgFIp0CChVGdGRjUmVxVXNlckxvZ2luRmll",
            "bGQSEgoKVHJhZGluZ0RheRgBIAEoCRIQCghCcm9rZXJJRBgCIAEoCRIOCgZV",
            "c2VySUQYAyABKAkSEAoIUGFzc3dvcmQYBCABKAkSFwoPVXNlclByb2R1Y3RJ",
            "bmZvGAUgASgJEhwKFEludGVyZmFjZVByb2R1Y3RJbmZvGAYgASgJEhQKDFBy",
            "b3RvY29sSW5mbxgHIAEoCRISCgpNYWNBZGRyZXNzGAggASgJEhcKD09uZVRp",
            "bWVQYXNzd29yZBgJIAEoCRIXCg9DbGllbnRJUEFkZHJlc3MYCiABKAkSEwoL",
            "TG9naW5SZW1hcmsYCyABKAkSFAoMQ2xpZW50SVBQb3J0GAwgASgFIpgBChVG",
            "dGRjUnNwVXNlckxvZ2luRmllbGQSEgoKVHJhZGluZ0RheRgBIAEoCRIRCglM",
            "b2dpblRpbWUYAiABKAkSEAoIQnJva2VySUQYAyABKAkSDgoGVXNlcklEGAQg",
            "ASgJEhIKClN5c3RlbU5hbWUYBSABKAkSDwoHRnJvbnRJRBgGIAEoBRIRCglT",
            "ZXNzaW9uSUQYByABKAUiMwobRnRkY1NwZWNpZmljSW5zdHJ1bWVudEZpZWxk",
            "EhQKDEluc3RydW1lbnRJRBgBIAEoCSKVCAoYRnRkY0RlcHRoTWFya2V0RGF0",
            "YUZpZWxkEhIKClRyYWRpbmdEYXkYASABKAkSFAoMSW5zdHJ1bWVudElEGAIg",
            "ASgJEhIKCkV4Y2hhbmdlSUQYAyABKAkSFgoORXhjaGFuZ2VJbnN0SUQYBCAB",
            "KAkSEQoJTGFzdFByaWNlGAUgASgBEhoKElByZVNldHRsZW1lbnRQcmljZRgG",
            "IAEoARIVCg1QcmVDbG9zZVByaWNlGAcgASgBEhcKD1ByZU9wZW5JbnRlcmVz",
            "dBgIIAEoAxIRCglPcGVuUHJpY2UYCSABKAESFAoMSGlnaGVzdFByaWNlGAog",
            "ASgBEhMKC0xvd2VzdFByaWNlGAsgASgBEg4KBlZvbHVtZRgMIAEoAxIQCghU",
            "dXJub3ZlchgNIAEoARIUCgxPcGVuSW50ZXJlc3QYDiABKAMSEgoKQ2xvc2VQ",
            "cmljZRgPIAEoARIXCg9TZXR0bGVtZW50UHJpY2UYECABKAESFwoPVXBwZXJM",
            "aW1pdFByaWNlGBEgASgBEhcKD0xvd2VyTGltaXRQcmljZRgSIAEoARIQCghQ",
            "cmVEZWx0YRgTIAEoARIRCglDdXJyRGVsdGEYFCABKAESEgoKVXBkYXRlVGlt",
            "ZRgVIAEoCRIWCg5VcGRhdGVNaWxsaXNlYxgWIAEoBRIRCglCaWRQcmljZTEY",
            "FyABKAESEgoKQmlkVm9sdW1lMRgYIAEoBRIRCglBc2tQcmljZTEYGSABKAES",
            "EgoKQXNrVm9sdW1lMRgaIAEoBRIRCglCaWRQcmljZTIYGyABKAESEgoKQmlk",
            "Vm9sdW1lMhgcIAEoBRIRCglBc2tQcmljZTIYHSABKAESEgoKQXNrVm9sdW1l",
            "MhgeIAEoBRIRCglCaWRQcmljZTMYHyABKAESEgoKQmlkVm9sdW1lMxggIAEo",
            "BRIRCglBc2tQcmljZTMYISABKAESEgoKQXNrVm9sdW1lMxgiIAEoBRIRCglC",
            "aWRQcmljZTQYIyABKAESEgoKQmlkVm9sdW1lNBgkIAEoBRIRCglBc2tQcmlj",
            "ZTQYJSABKAESEgoKQXNrVm9sdW1lNBgmIAEoBRIRCglCaWRQcmljZTUYJyAB",
            "KAESEgoKQmlkVm9sdW1lNRgoIAEoBRIRCglBc2tQcmljZTUYKSABKAESEgoK",
            "QXNrVm9sdW1lNRgqIAEoBRIUCgxBdmVyYWdlUHJpY2UYKyABKAESEQoJQWN0",
            "aW9uRGF5GCwgASgJEhgKEEluc3RydW1lbnRTdGF0dXMYLSABKAkSFgoOSW5z",
            "dHJ1bWVudE5hbWUYLiABKAkSFAoMVHJhZGluZ0NvdW50GC8gASgFEg8KB2V4",
            "dEluZm8YMCABKAkSFgoOSW5zdHJ1bWVudFR5cGUYMSABKAkiiwEKF0Z0ZGNN",
            "YXJrZXREYXRhQmFzZUZpZWxkEhIKClRyYWRpbmdEYXkYASABKAkSGgoSUHJl",
            "U2V0dGxlbWVudFByaWNlGAIgASgBEhUKDVByZUNsb3NlUHJpY2UYAyABKAES",
            "FwoPUHJlT3BlbkludGVyZXN0GAQgASgDEhAKCFByZURlbHRhGAUgASgBIssB",
            "ChlGdGRjTWFya2V0RGF0YVN0YXRpY0ZpZWxkEhEKCU9wZW5QcmljZRgBIAEo",
            "ARIUCgxIaWdoZXN0UHJpY2UYAiABKAESEwoLTG93ZXN0UHJpY2UYAyABKAES",
            "EgoKQ2xvc2VQcmljZRgEIAEoARIXCg9VcHBlckxpbWl0UHJpY2UYBSABKAES",
            "FwoPTG93ZXJMaW1pdFByaWNlGAYgASgBEhcKD1NldHRsZW1lbnRQcmljZRgH",
            "IAEoARIRCglDdXJyRGVsdGEYCCABKAEiaQocRnRkY01hcmtldERhdGFMYXN0",
            "TWF0Y2hGaWVsZBIRCglMYXN0UHJpY2UYASABKAESDgoGVm9sdW1lGAIgASgD",
            "EhAKCFR1cm5vdmVyGAMgASgBEhQKDE9wZW5JbnRlcmVzdBgEIAEoAyJsChxG",
            "dGRjTWFya2V0RGF0YUJlc3RQcmljZUZpZWxkEhEKCUJpZFByaWNlMRgBIAEo",
            "ARISCgpCaWRWb2x1bWUxGAIgASgFEhEKCUFza1ByaWNlMRgDIAEoARISCgpB",
            "c2tWb2x1bWUxGAQgASgFImgKGEZ0ZGNNYXJrZXREYXRhQmlkMjNGaWVsZBIR",
            "CglCaWRQcmljZTIYASABKAESEgoKQmlkVm9sdW1lMhgCIAEoBRIRCglCaWRQ",
            "cmljZTMYAyABKAESEgoKQmlkVm9sdW1lMxgEIAEoBSJoChhGdGRjTWFya2V0",
            "RGF0YUFzazIzRmllbGQSEQoJQXNrUHJpY2UyGAEgASgBEhIKCkFza1ZvbHVt",
            "ZTIYAiABKAUSEQoJQXNrUHJpY2UzGAMgASgBEhIKCkFza1ZvbHVtZTMYBCAB",
            "KAUiaAoYRnRkY01hcmtldERhdGFCaWQ0NUZpZWxkEhEKCUJpZFByaWNlNBgB",
            "IAEoARISCgpCaWRWb2x1bWU0GAIgASgFEhEKCUJpZFByaWNlNRgDIAEoARIS",
            "CgpCaWRWb2x1bWU1GAQgASgFImgKGEZ0ZGNNYXJrZXREYXRhQXNrNDVGaWVs",
            "ZBIRCglBc2tQcmljZTQYASABKAESEgoKQXNrVm9sdW1lNBgCIAEoBRIRCglB",
            "c2tQcmljZTUYAyABKAESEgoKQXNrVm9sdW1lNRgEIAEoBSLLAQodRnRkY01h",
            "cmtldERhdGFVcGRhdGVUaW1lRmllbGQSFAoMSW5zdHJ1bWVudElEGAEgASgJ",
            "EhIKClVwZGF0ZVRpbWUYAiABKAkSFgoOVXBkYXRlTWlsbGlzZWMYAyABKAUS",
            "EQoJQWN0aW9uRGF5GAQgASgJEhIKCkV4Y2hhbmdlSUQYBSABKAkSDwoHZXh0",
            "SW5mbxgGIAEoCRIWCg5JbnN0cnVtZW50VHlwZRgHIAEoCRIYChBJbnN0cnVt",
            "ZW50U3RhdHVzGAggASgJIjcKH0Z0ZGNNYXJrZXREYXRhQXZlcmFnZVByaWNl",
            "RmllbGQSFAoMQXZlcmFnZVByaWNlGAEgASgBInYKGEZ0ZGNSZXFBdXRoZW50",
            "aWNhdGVGaWVsZBIQCghCcm9rZXJJRBgBIAEoCRIOCgZVc2VySUQYAiABKAkS",
            "FwoPVXNlclByb2R1Y3RJbmZvGAMgASgJEhAKCEF1dGhDb2RlGAQgASgJEg0K",
            "BUFwcElEGAUgASgJInUKGEZ0ZGNSc3BBdXRoZW50aWNhdGVGaWVsZBIQCghC",
            "cm9rZXJJRBgBIAEoCRIOCgZVc2VySUQYAiABKAkSFwoPVXNlclByb2R1Y3RJ",
            "bmZvGAMgASgJEg0KBUFwcElEGAQgASgJEg8KB0FwcFR5cGUYBSABKAkinAEK",
            "G0Z0ZGNBdXRoZW50aWNhdGlvbkluZm9GaWVsZBIQCghCcm9rZXJJRBgBIAEo",
            "CRIOCgZVc2VySUQYAiABKAkSFwoPVXNlclByb2R1Y3RJbmZvGAMgASgJEhAK",
            "CEF1dGhJbmZvGAQgASgJEhAKCElzUmVzdWx0GAUgASgJEg0KBUFwcElEGAYg",
            "ASgJEg8KB0FwcFR5cGUYByABKAkiNQoQRnRkY1JzcEluZm9GaWVsZBIPCgdF",
            "cnJvcklEGAEgASgFEhAKCEVycm9yTXNnGAIgASgJIl0KFEZ0ZGNSZXFRcnlL",
            "ZGF0YUZpZWxkEhQKDEluc3RydW1lbnRJRBgBIAEoCRIQCghGcm9tVGltZRgC",
            "IAEoAxIOCgZUb1RpbWUYAyABKAMSDQoFS1R5cGUYBCABKAUiYwobRnRkY1Jl",
            "cVFyeUtkYXRhQnlDb3VudEZpZWxkEhQKDEluc3RydW1lbnRJRBgBIAEoCRIQ",
            "CghGcm9tVGltZRgCIAEoAxINCgVDb3VudBgDIAEoBRINCgVLVHlwZRgEIAEo",
            "BSK7AwoORnRkY0tEYXRhRmllbGQSEQoJbGFzdFByaWNlGAEgASgBEg4KBnZv",
            "bHVtZRgCIAEoAxIUCgx2b2x1bWVjaGFuZ2UYAyABKAMSFAoMb3BlbkludGVy",
            "ZXN0GAQgASgDEg4KBnVwZG93bhgFIAEoARISCgp1cGRhdGVUaW1lGAYgASgJ",
            "EhEKCXVwZG93bnBlchgHIAEoARIRCglhY3Rpb25EYXkYCCABKAkSGgoScHJl",
            "U2V0dGxlbWVudFByaWNlGAkgASgBEhEKCW9wZW5QcmljZRgKIAEoARIUCgxo",
            "aWdoZXN0UHJpY2UYCyABKAESEwoLbG93ZXN0UHJpY2UYDCABKAESFwoPdXBw",
            "ZXJsaW1pdFByaWNlGA0gASgBEhcKD2xvd2VybGltaXRQcmljZRgOIAEoARIV",
            "Cg1wcmVDbG9zZVByaWNlGA8gASgBEhAKCGF2Z1ByaWNlGBAgASgBEhIKCnRy",
            "YWRpbmdEYXkYESABKAkSCwoDbWE1GBIgASgBEgwKBG1hMTAYEyABKAESDAoE",
            "bWEyMBgUIAEoARIMCgRtYTYwGBUgASgBEhAKCHR1cm5PdmVyGBYgASgBInYK",
            "FEZ0ZGNSc3BRcnlLRGF0YUZpZWxkEjkKBkZpZWxkcxgBIAMoCzIpLmNvbS55",
            "b29taWdyb3VwLmZ0ZC5maWVsZHMuRnRkY0tEYXRhRmllbGQSFAoMSW5zdHJ1",
            "bWVudElEGAIgASgJEg0KBUtUeXBlGAMgASgFIlEKF0Z0ZGNSZXFRcnlUaW1l",
            "TGluZUZpZWxkEhQKDEluc3RydW1lbnRJRBgBIAEoCRIQCghGcm9tVGltZRgC",
            "IAEoAxIOCgZUb1RpbWUYAyABKAMimwEKEUZ0ZGNUaW1lTGluZUZpZWxkEhEK",
            "CUxhc3RQcmljZRgBIAEoARIUCgxWb2x1bWVDaGFuZ2UYAiABKAMSFAoMT3Bl",
            "bkludGVyZXN0GAMgASgDEhAKCEF2Z1ByaWNlGAQgASgBEhEKCUFjdGlvbkRh",
            "eRgFIAEoCRISCgpVcGRhdGVUaW1lGAYgASgJEg4KBlZvbHVtZRgHIAEoAyK0",
            "AQoXRnRkY1JzcFFyeVRpbWVMaW5lRmllbGQSPAoGRmllbGRzGAEgAygLMiwu",
            "Y29tLnlvb21pZ3JvdXAuZnRkLmZpZWxkcy5GdGRjVGltZUxpbmVGaWVsZBIa",
            "ChJQcmVTZXR0bGVtZW50UHJpY2UYAiABKAESFQoNUHJlQ2xvc2VQcmljZRgD",
            "IAEoARIUCgxJbnN0cnVtZW50SUQYBCABKAkSEgoKVHJhZGluZ0RheRgFIAEo",
            "CWIGcHJvdG8z"));
      // The empty dependency array means the descriptor is resolved with no other proto files. The
      // null first argument supplies no file-level enums. Each entry in the array binds, by
      // position, one message declared in the descriptor bytes to its class, its Parser and its
      // property names in field order. For example, FtdcDisseminationField lists SequenceSeries
      // and SequenceNo for its two fields. The three trailing nulls in each entry give no oneofs,
      // nested enums or nested messages. Inserting, removing or reordering an entry, or renaming a
      // property, breaks that pairing.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Syvilor.Ftd.Fields.FtdcDisseminationField), global::Com.Syvilor.Ftd.Fields.FtdcDisseminationField.Parser, new[]{ "SequenceSeries", "SequenceNo" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Syvilor.Ftd.Fields.FtdcReqUserLoginField), global::Com.Syvilor.Ftd.Fields.FtdcReqUserLoginField.Parser, new[]{ "TradingDay", "BrokerID", "UserID", "Password", "UserProductInfo", "InterfaceProductInfo", "ProtocolInfo", "MacAddress", "OneTimePassword", "ClientIPAddress", "LoginRemark", "ClientIPPort" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Syvilor.Ftd.Fields.FtdcRspUserLoginField), global::Com.Syvilor.Ftd.Fields.FtdcRspUserLoginField.Parser, new[]{ "TradingDay", "LoginTime", "BrokerID", "UserID", "SystemName", "FrontID", "SessionID" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Syvilor.Ftd.Fields.FtdcSpecificInstrumentField), global::Com.Syvilor.Ftd.Fields.FtdcSpecificInstrumentField.Parser, new[]{ "InstrumentID" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Syvilor.Ftd.Fields.FtdcDepthMarketDataField), global::Com.Syvilor.Ftd.Fields.FtdcDepthMarketDataField.Parser, new[]{ "TradingDay", "InstrumentID", "ExchangeID", "ExchangeInstID", "LastPrice", "PreSettlementPrice", "PreClosePrice", "PreOpenInterest", "OpenPrice", "HighestPrice", "LowestPrice", "Volume", "Turnover", "OpenInterest", "ClosePrice", "SettlementPrice", "UpperLimitPrice", "LowerLimitPrice", "PreDelta", "CurrDelta", "UpdateTime", "UpdateMillisec", "BidPrice1", "BidVolume1", "AskPrice1", "AskVolume1", "BidPrice2", "BidVolume2", "AskPrice2", "AskVolume2", "BidPrice3", "BidVolume3", "AskPrice3", "AskVolume3", "BidPrice4", "BidVolume4", "AskPrice4", "AskVolume4", "BidPrice5", "BidVolume5", "AskPrice5", "AskVolume5", "AveragePrice", "ActionDay", "InstrumentStatus", "InstrumentName", "TradingCount", "ExtInfo", "InstrumentType" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Syvilor.Ftd.Fields.FtdcMarketDataBaseField), global::Com.Syvilor.Ftd.Fields.FtdcMarketDataBaseField.Parser, new[]{ "TradingDay", "PreSettlementPrice", "PreClosePrice", "PreOpenInterest", "PreDelta" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Syvilor.Ftd.Fields.FtdcMarketDataStaticField), global::Com.Syvilor.Ftd.Fields.FtdcMarketDataStaticField.Parser, new[]{ "OpenPrice", "HighestPrice", "LowestPrice", "ClosePrice", "UpperLimitPrice", "LowerLimitPrice", "SettlementPrice", "CurrDelta" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Syvilor.Ftd.Fields.FtdcMarketDataLastMatchField), global::Com.Syvilor.Ftd.Fields.FtdcMarketDataLastMatchField.Parser, new[]{ "LastPrice", "Volume", "Turnover", "OpenInterest" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Syvilor.Ftd.Fields.FtdcMarketDataBestPriceField), global::Com.Syvilor.Ftd.Fields.FtdcMarketDataBestPriceField.Parser, new[]{ "BidPrice1", "BidVolume1", "AskPrice1", "AskVolume1" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Syvilor.Ftd.Fields.FtdcMarketDataBid23Field), global::Com.Syvilor.Ftd.Fields.FtdcMarketDataBid23Field.Parser, new[]{ "BidPrice2", "BidVolume2", "BidPrice3", "BidVolume3" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Syvilor.Ftd.Fields.FtdcMarketDataAsk23Field), global::Com.Syvilor.Ftd.Fields.FtdcMarketDataAsk23Field.Parser, new[]{ "AskPrice2", "AskVolume2", "AskPrice3", "AskVolume3" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Syvilor.Ftd.Fields.FtdcMarketDataBid45Field), global::Com.Syvilor.Ftd.Fields.FtdcMarketDataBid45Field.Parser, new[]{ "BidPrice4", "BidVolume4", "BidPrice5", "BidVolume5" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Syvilor.Ftd.Fields.FtdcMarketDataAsk45Field), global::Com.Syvilor.Ftd.Fields.FtdcMarketDataAsk45Field.Parser, new[]{ "AskPrice4", "AskVolume4", "AskPrice5", "AskVolume5" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Syvilor.Ftd.Fields.FtdcMarketDataUpdateTimeField), global::Com.Syvilor.Ftd.Fields.FtdcMarketDataUpdateTimeField.Parser, new[]{ "InstrumentID", "UpdateTime", "UpdateMillisec", "ActionDay", "ExchangeID", "ExtInfo", "InstrumentType", "InstrumentStatus" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Syvilor.Ftd.Fields.FtdcMarketDataAveragePriceField), global::Com.Syvilor.Ftd.Fields.FtdcMarketDataAveragePriceField.Parser, new[]{ "AveragePrice" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Syvilor.Ftd.Fields.FtdcReqAuthenticateField), global::Com.Syvilor.Ftd.Fields.FtdcReqAuthenticateField.Parser, new[]{ "BrokerID", "UserID", "UserProductInfo", "AuthCode", "AppID" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Syvilor.Ftd.Fields.FtdcRspAuthenticateField), global::Com.Syvilor.Ftd.Fields.FtdcRspAuthenticateField.Parser, new[]{ "BrokerID", "UserID", "UserProductInfo", "AppID", "AppType" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Syvilor.Ftd.Fields.FtdcAuthenticationInfoField), global::Com.Syvilor.Ftd.Fields.FtdcAuthenticationInfoField.Parser, new[]{ "BrokerID", "UserID", "UserProductInfo", "AuthInfo", "IsResult", "AppID", "AppType" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Syvilor.Ftd.Fields.FtdcRspInfoField), global::Com.Syvilor.Ftd.Fields.FtdcRspInfoField.Parser, new[]{ "ErrorID", "ErrorMsg" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Syvilor.Ftd.Fields.FtdcReqQryKdataField), global::Com.Syvilor.Ftd.Fields.FtdcReqQryKdataField.Parser, new[]{ "InstrumentID", "FromTime", "ToTime", "KType" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Syvilor.Ftd.Fields.FtdcReqQryKdataByCountField), global::Com.Syvilor.Ftd.Fields.FtdcReqQryKdataByCountField.Parser, new[]{ "InstrumentID", "FromTime", "Count", "KType" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Syvilor.Ftd.Fields.FtdcKDataField), global::Com.Syvilor.Ftd.Fields.FtdcKDataField.Parser, new[]{ "LastPrice", "Volume", "Volumechange", "OpenInterest", "Updown", "UpdateTime", "Updownper", "ActionDay", "PreSettlementPrice", "OpenPrice", "HighestPrice", "LowestPrice", "UpperlimitPrice", "LowerlimitPrice", "PreClosePrice", "AvgPrice", "TradingDay", "Ma5", "Ma10", "Ma20", "Ma60", "TurnOver" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Syvilor.Ftd.Fields.FtdcRspQryKDataField), global::Com.Syvilor.Ftd.Fields.FtdcRspQryKDataField.Parser, new[]{ "Fields", "InstrumentID", "KType" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Syvilor.Ftd.Fields.FtdcReqQryTimeLineField), global::Com.Syvilor.Ftd.Fields.FtdcReqQryTimeLineField.Parser, new[]{ "InstrumentID", "FromTime", "ToTime" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Syvilor.Ftd.Fields.FtdcTimeLineField), global::Com.Syvilor.Ftd.Fields.FtdcTimeLineField.Parser, new[]{ "LastPrice", "VolumeChange", "OpenInterest", "AvgPrice", "ActionDay", "UpdateTime", "Volume" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Syvilor.Ftd.Fields.FtdcRspQryTimeLineField), global::Com.Syvilor.Ftd.Fields.FtdcRspQryTimeLineField.Parser, new[]{ "Fields", "PreSettlementPrice", "PreClosePrice", "InstrumentID", "TradingDay" }, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
