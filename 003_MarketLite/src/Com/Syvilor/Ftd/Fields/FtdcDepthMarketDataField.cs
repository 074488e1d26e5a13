/*
 * Represents a market-data record as a Protocol Buffers message with 49 scalar fields: strings,
 * doubles, 64-bit and 32-bit integers, including five levels of bid and ask price and volume. The
 * static Parser, or MergeFrom(CodedInputStream), reads the binary form by switching on each wire
 * tag and setting the matching property. CalculateSize sizes the output and WriteTo writes each
 * field that is not zero or empty, in ascending field-number order, followed by any unknown
 * fields. Equals, GetHashCode, the copy constructor, MergeFrom(other) and the tag switch all walk
 * the same field list, so adding a field means changing each of them.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;

namespace Com.Syvilor.Ftd.Fields {
  #region Messages
  /// <summary>
  /// No field tracks whether it was set. A value equal to its default (0, 0L, 0D or "") cannot be
  /// told apart from an absent one, either on the wire or when merging.
  /// </summary>
  public sealed class FtdcDepthMarketDataField : pb::IMessage<FtdcDepthMarketDataField> {
    /// <summary>
    /// The parser is static and shared. Its factory returns an empty instance, which parsing then
    /// fills through MergeFrom(CodedInputStream).
    /// </summary>
    private static readonly pb::MessageParser<FtdcDepthMarketDataField> _parser = new pb::MessageParser<FtdcDepthMarketDataField>(() => new FtdcDepthMarketDataField());
    /// <summary>
    /// Stays null until a tag outside the known set is read or merged in. WriteTo, CalculateSize
    /// and GetHashCode each test for null before using it, and Equals compares it with the static
    /// object.Equals, which treats two nulls as equal.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>
    /// Decoding entry point. For example, Parser.ParseFrom(bytes) returns a new instance populated
    /// from those bytes through the tag loop further down.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<FtdcDepthMarketDataField> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 4 picks this message's descriptor out of the message list held by FieldsReflection.
      // It must match this message's position in that list, or reflection-based code such as the
      // JSON formatter behind ToString would describe the wrong message.
      get { return global::Com.Syvilor.Ftd.Fields.FieldsReflection.Descriptor.MessageTypes[4]; }
    }

    /// <summary>
    /// Explicit interface implementation, so callers that only hold an IMessage reach the same
    /// static descriptor.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>
    /// Leaves every string as "" and every number at zero. WriteTo writes nothing for that state,
    /// and CalculateSize returns 0 while _unknownFields is still null.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FtdcDepthMarketDataField() {
    }

    /// <summary>
    /// Copies each backing field directly and bypasses the setters' null checks. That causes no
    /// problem because the source's strings are already non-null. Strings are immutable, so sharing
    /// them between the two instances cannot leak a later change.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FtdcDepthMarketDataField(FtdcDepthMarketDataField other) : this() {
      tradingDay_ = other.tradingDay_;
      instrumentID_ = other.instrumentID_;
      exchangeID_ = other.exchangeID_;
      exchangeInstID_ = other.exchangeInstID_;
      lastPrice_ = other.lastPrice_;
      preSettlementPrice_ = other.preSettlementPrice_;
      preClosePrice_ = other.preClosePrice_;
      preOpenInterest_ = other.preOpenInterest_;
      openPrice_ = other.openPrice_;
      highestPrice_ = other.highestPrice_;
      lowestPrice_ = other.lowestPrice_;
      volume_ = other.volume_;
      turnover_ = other.turnover_;
      openInterest_ = other.openInterest_;
      closePrice_ = other.closePrice_;
      settlementPrice_ = other.settlementPrice_;
      upperLimitPrice_ = other.upperLimitPrice_;
      lowerLimitPrice_ = other.lowerLimitPrice_;
      preDelta_ = other.preDelta_;
      currDelta_ = other.currDelta_;
      updateTime_ = other.updateTime_;
      updateMillisec_ = other.updateMillisec_;
      bidPrice1_ = other.bidPrice1_;
      bidVolume1_ = other.bidVolume1_;
      askPrice1_ = other.askPrice1_;
      askVolume1_ = other.askVolume1_;
      bidPrice2_ = other.bidPrice2_;
      bidVolume2_ = other.bidVolume2_;
      askPrice2_ = other.askPrice2_;
      askVolume2_ = other.askVolume2_;
      bidPrice3_ = other.bidPrice3_;
      bidVolume3_ = other.bidVolume3_;
      askPrice3_ = other.askPrice3_;
      askVolume3_ = other.askVolume3_;
      bidPrice4_ = other.bidPrice4_;
      bidVolume4_ = other.bidVolume4_;
      askPrice4_ = other.askPrice4_;
      askVolume4_ = other.askVolume4_;
      bidPrice5_ = other.bidPrice5_;
      bidVolume5_ = other.bidVolume5_;
      askPrice5_ = other.askPrice5_;
      askVolume5_ = other.askVolume5_;
      averagePrice_ = other.averagePrice_;
      actionDay_ = other.actionDay_;
      instrumentStatus_ = other.instrumentStatus_;
      instrumentName_ = other.instrumentName_;
      tradingCount_ = other.tradingCount_;
      extInfo_ = other.extInfo_;
      instrumentType_ = other.instrumentType_;
      // Unknown fields pass through UnknownFieldSet.Clone instead of being assigned directly like
      // the scalar fields above.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    /// <summary>
    /// Every field is a number or an immutable string, so the copy constructor alone produces a
    /// copy whose later changes leave this instance untouched.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FtdcDepthMarketDataField Clone() {
      return new FtdcDepthMarketDataField(this);
    }

    /// <summary>Field number for the "TradingDay" field.</summary>
    public const int TradingDayFieldNumber = 1;
    /// <summary>
    /// Every string backing field starts as "" and every string setter rejects null. This is why
    /// WriteTo, CalculateSize, GetHashCode and MergeFrom can read .Length without a null test.
    /// </summary>
    private string tradingDay_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string TradingDay {
      get { return tradingDay_; }
      set {
        // ProtoPreconditions.CheckNotNull throws ArgumentNullException for null and otherwise
        // returns the value unchanged. Assigning "" is allowed and makes the field count as unset,
        // so WriteTo skips it.
        tradingDay_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "InstrumentID" field.</summary>
    public const int InstrumentIDFieldNumber = 2;
    /// <summary>
    /// Same null rule as TradingDay. Being field 2 with a string type, it is tagged on the wire as
    /// 2 * 8 + 2 = 18.
    /// </summary>
    private string instrumentID_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string InstrumentID {
      get { return instrumentID_; }
      set {
        instrumentID_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "ExchangeID" field.</summary>
    public const int ExchangeIDFieldNumber = 3;
    private string exchangeID_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string ExchangeID {
      get { return exchangeID_; }
      set {
        exchangeID_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "ExchangeInstID" field.</summary>
    public const int ExchangeInstIDFieldNumber = 4;
    private string exchangeInstID_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string ExchangeInstID {
      get { return exchangeInstID_; }
      set {
        exchangeInstID_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "LastPrice" field.</summary>
    public const int LastPriceFieldNumber = 5;
    /// <summary>
    /// Double setters have no check: NaN, infinities and negative values are all stored. A non-zero
    /// value costs one tag byte plus eight fixed bytes on the wire while the field number is 15 or
    /// lower.
    /// </summary>
    private double lastPrice_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double LastPrice {
      get { return lastPrice_; }
      set {
        // Doubles in this message are stored exactly as given. No rounding or tick alignment
        // happens here.
        lastPrice_ = value;
      }
    }

    /// <summary>Field number for the "PreSettlementPrice" field.</summary>
    public const int PreSettlementPriceFieldNumber = 6;
    private double preSettlementPrice_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double PreSettlementPrice {
      get { return preSettlementPrice_; }
      set {
        preSettlementPrice_ = value;
      }
    }

    /// <summary>Field number for the "PreClosePrice" field.</summary>
    public const int PreClosePriceFieldNumber = 7;
    private double preClosePrice_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double PreClosePrice {
      get { return preClosePrice_; }
      set {
        preClosePrice_ = value;
      }
    }

    /// <summary>Field number for the "PreOpenInterest" field.</summary>
    public const int PreOpenInterestFieldNumber = 8;
    /// <summary>
    /// Signed 64-bit field encoded as a plain varint. A positive value such as 300 takes two bytes,
    /// but any negative value takes the full ten bytes on the wire.
    /// </summary>
    private long preOpenInterest_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long PreOpenInterest {
      get { return preOpenInterest_; }
      set {
        preOpenInterest_ = value;
      }
    }

    /// <summary>Field number for the "OpenPrice" field.</summary>
    public const int OpenPriceFieldNumber = 9;
    private double openPrice_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double OpenPrice {
      get { return openPrice_; }
      set {
        openPrice_ = value;
      }
    }

    /// <summary>Field number for the "HighestPrice" field.</summary>
    public const int HighestPriceFieldNumber = 10;
    private double highestPrice_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double HighestPrice {
      get { return highestPrice_; }
      set {
        highestPrice_ = value;
      }
    }

    /// <summary>Field number for the "LowestPrice" field.</summary>
    public const int LowestPriceFieldNumber = 11;
    private double lowestPrice_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double LowestPrice {
      get { return lowestPrice_; }
      set {
        lowestPrice_ = value;
      }
    }

    /// <summary>Field number for the "Volume" field.</summary>
    public const int VolumeFieldNumber = 12;
    /// <summary>
    /// Same 64-bit varint encoding as PreOpenInterest. By contrast, the per-level volumes further
    /// down are only 32-bit.
    /// </summary>
    private long volume_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long Volume {
      get { return volume_; }
      set {
        volume_ = value;
      }
    }

    /// <summary>Field number for the "Turnover" field.</summary>
    public const int TurnoverFieldNumber = 13;
    private double turnover_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double Turnover {
      get { return turnover_; }
      set {
        turnover_ = value;
      }
    }

    /// <summary>Field number for the "OpenInterest" field.</summary>
    public const int OpenInterestFieldNumber = 14;
    private long openInterest_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long OpenInterest {
      get { return openInterest_; }
      set {
        openInterest_ = value;
      }
    }

    /// <summary>Field number for the "ClosePrice" field.</summary>
    public const int ClosePriceFieldNumber = 15;
    private double closePrice_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double ClosePrice {
      get { return closePrice_; }
      set {
        closePrice_ = value;
      }
    }

    /// <summary>Field number for the "SettlementPrice" field.</summary>
    public const int SettlementPriceFieldNumber = 16;
    /// <summary>
    /// From field 16 onward each tag needs two varint bytes. This is why CalculateSize switches
    /// from adding 1 to adding 2 for the tag, starting with this field.
    /// </summary>
    private double settlementPrice_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double SettlementPrice {
      get { return settlementPrice_; }
      set {
        settlementPrice_ = value;
      }
    }

    /// <summary>Field number for the "UpperLimitPrice" field.</summary>
    public const int UpperLimitPriceFieldNumber = 17;
    private double upperLimitPrice_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double UpperLimitPrice {
      get { return upperLimitPrice_; }
      set {
        upperLimitPrice_ = value;
      }
    }

    /// <summary>Field number for the "LowerLimitPrice" field.</summary>
    public const int LowerLimitPriceFieldNumber = 18;
    private double lowerLimitPrice_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double LowerLimitPrice {
      get { return lowerLimitPrice_; }
      set {
        lowerLimitPrice_ = value;
      }
    }

    /// <summary>Field number for the "PreDelta" field.</summary>
    public const int PreDeltaFieldNumber = 19;
    private double preDelta_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double PreDelta {
      get { return preDelta_; }
      set {
        preDelta_ = value;
      }
    }

    /// <summary>Field number for the "CurrDelta" field.</summary>
    public const int CurrDeltaFieldNumber = 20;
    private double currDelta_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double CurrDelta {
      get { return currDelta_; }
      set {
        currDelta_ = value;
      }
    }

    /// <summary>Field number for the "UpdateTime" field.</summary>
    public const int UpdateTimeFieldNumber = 21;
    /// <summary>
    /// Plain string with the usual null check. Nothing here parses or validates its contents, so
    /// any text, including "", is accepted.
    /// </summary>
    private string updateTime_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string UpdateTime {
      get { return updateTime_; }
      set {
        updateTime_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "UpdateMillisec" field.</summary>
    public const int UpdateMillisecFieldNumber = 22;
    /// <summary>
    /// 32-bit varint. A value such as 500 takes two payload bytes, and a negative value is
    /// sign-extended to ten bytes by the protobuf varint rules.
    /// </summary>
    private int updateMillisec_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int UpdateMillisec {
      get { return updateMillisec_; }
      set {
        updateMillisec_ = value;
      }
    }

    /// <summary>Field number for the "BidPrice1" field.</summary>
    public const int BidPrice1FieldNumber = 23;
    /// <summary>
    /// Fields 23 to 42 form five groups of four: bid price, bid volume, ask price, ask volume. Each
    /// level starts four numbers after the last (BidPrice1 = 23, BidPrice2 = 27, up to BidPrice5 =
    /// 39), a step that also shows in the tag values of WriteTo and MergeFrom.
    /// </summary>
    private double bidPrice1_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double BidPrice1 {
      get { return bidPrice1_; }
      set {
        bidPrice1_ = value;
      }
    }

    /// <summary>Field number for the "BidVolume1" field.</summary>
    public const int BidVolume1FieldNumber = 24;
    /// <summary>
    /// The per-level volumes are int32, while Volume and OpenInterest are int64. A level volume
    /// above int.MaxValue cannot be held here.
    /// </summary>
    private int bidVolume1_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int BidVolume1 {
      get { return bidVolume1_; }
      set {
        bidVolume1_ = value;
      }
    }

    /// <summary>Field number for the "AskPrice1" field.</summary>
    public const int AskPrice1FieldNumber = 25;
    /// <summary>
    /// Follows the same double rules as BidPrice1. Zero means absent, so a genuine price of 0 is
    /// never written and reads back as 0 only because 0 is the default.
    /// </summary>
    private double askPrice1_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double AskPrice1 {
      get { return askPrice1_; }
      set {
        askPrice1_ = value;
      }
    }

    /// <summary>Field number for the "AskVolume1" field.</summary>
    public const int AskVolume1FieldNumber = 26;
    private int askVolume1_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int AskVolume1 {
      get { return askVolume1_; }
      set {
        askVolume1_ = value;
      }
    }

    /// <summary>Field number for the "BidPrice2" field.</summary>
    public const int BidPrice2FieldNumber = 27;
    private double bidPrice2_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double BidPrice2 {
      get { return bidPrice2_; }
      set {
        bidPrice2_ = value;
      }
    }

    /// <summary>Field number for the "BidVolume2" field.</summary>
    public const int BidVolume2FieldNumber = 28;
    private int bidVolume2_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int BidVolume2 {
      get { return bidVolume2_; }
      set {
        bidVolume2_ = value;
      }
    }

    /// <summary>Field number for the "AskPrice2" field.</summary>
    public const int AskPrice2FieldNumber = 29;
    private double askPrice2_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double AskPrice2 {
      get { return askPrice2_; }
      set {
        askPrice2_ = value;
      }
    }

    /// <summary>Field number for the "AskVolume2" field.</summary>
    public const int AskVolume2FieldNumber = 30;
    private int askVolume2_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int AskVolume2 {
      get { return askVolume2_; }
      set {
        askVolume2_ = value;
      }
    }

    /// <summary>Field number for the "BidPrice3" field.</summary>
    public const int BidPrice3FieldNumber = 31;
    private double bidPrice3_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double BidPrice3 {
      get { return bidPrice3_; }
      set {
        bidPrice3_ = value;
      }
    }

    /// <summary>Field number for the "BidVolume3" field.</summary>
    public const int BidVolume3FieldNumber = 32;
    private int bidVolume3_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int BidVolume3 {
      get { return bidVolume3_; }
      set {
        bidVolume3_ = value;
      }
    }

    /// <summary>Field number for the "AskPrice3" field.</summary>
    public const int AskPrice3FieldNumber = 33;
    private double askPrice3_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double AskPrice3 {
      get { return askPrice3_; }
      set {
        askPrice3_ = value;
      }
    }

    /// <summary>Field number for the "AskVolume3" field.</summary>
    public const int AskVolume3FieldNumber = 34;
    private int askVolume3_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int AskVolume3 {
      get { return askVolume3_; }
      set {
        askVolume3_ = value;
      }
    }

    /// <summary>Field number for the "BidPrice4" field.</summary>
    public const int BidPrice4FieldNumber = 35;
    private double bidPrice4_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double BidPrice4 {
      get { return bidPrice4_; }
      set {
        bidPrice4_ = value;
      }
    }

    /// <summary>Field number for the "BidVolume4" field.</summary>
    public const int BidVolume4FieldNumber = 36;
    private int bidVolume4_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int BidVolume4 {
      get { return bidVolume4_; }
      set {
        bidVolume4_ = value;
      }
    }

    /// <summary>Field number for the "AskPrice4" field.</summary>
    public const int AskPrice4FieldNumber = 37;
    private double askPrice4_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double AskPrice4 {
      get { return askPrice4_; }
      set {
        askPrice4_ = value;
      }
    }

    /// <summary>Field number for the "AskVolume4" field.</summary>
    public const int AskVolume4FieldNumber = 38;
    private int askVolume4_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int AskVolume4 {
      get { return askVolume4_; }
      set {
        askVolume4_ = value;
      }
    }

    /// <summary>Field number for the "BidPrice5" field.</summary>
    public const int BidPrice5FieldNumber = 39;
    private double bidPrice5_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double BidPrice5 {
      get { return bidPrice5_; }
      set {
        bidPrice5_ = value;
      }
    }

    /// <summary>Field number for the "BidVolume5" field.</summary>
    public const int BidVolume5FieldNumber = 40;
    private int bidVolume5_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int BidVolume5 {
      get { return bidVolume5_; }
      set {
        bidVolume5_ = value;
      }
    }

    /// <summary>Field number for the "AskPrice5" field.</summary>
    public const int AskPrice5FieldNumber = 41;
    private double askPrice5_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double AskPrice5 {
      get { return askPrice5_; }
      set {
        askPrice5_ = value;
      }
    }

    /// <summary>Field number for the "AskVolume5" field.</summary>
    public const int AskVolume5FieldNumber = 42;
    private int askVolume5_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int AskVolume5 {
      get { return askVolume5_; }
      set {
        askVolume5_ = value;
      }
    }

    /// <summary>Field number for the "AveragePrice" field.</summary>
    public const int AveragePriceFieldNumber = 43;
    /// <summary>
    /// Field 43 sits after the five levels and takes a two-byte tag like all fields from 16 on.
    /// </summary>
    private double averagePrice_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double AveragePrice {
      get { return averagePrice_; }
      set {
        averagePrice_ = value;
      }
    }

    /// <summary>Field number for the "ActionDay" field.</summary>
    public const int ActionDayFieldNumber = 44;
    /// <summary>
    /// String field with the usual null check. Like TradingDay and UpdateTime, no format is
    /// enforced.
    /// </summary>
    private string actionDay_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string ActionDay {
      get { return actionDay_; }
      set {
        actionDay_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "InstrumentStatus" field.</summary>
    public const int InstrumentStatusFieldNumber = 45;
    private string instrumentStatus_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string InstrumentStatus {
      get { return instrumentStatus_; }
      set {
        instrumentStatus_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "InstrumentName" field.</summary>
    public const int InstrumentNameFieldNumber = 46;
    private string instrumentName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string InstrumentName {
      get { return instrumentName_; }
      set {
        instrumentName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "TradingCount" field.</summary>
    public const int TradingCountFieldNumber = 47;
    /// <summary>
    /// 32-bit varint field. Negative values are accepted and encoded in ten bytes.
    /// </summary>
    private int tradingCount_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int TradingCount {
      get { return tradingCount_; }
      set {
        tradingCount_ = value;
      }
    }

    /// <summary>Field number for the "ExtInfo" field.</summary>
    public const int ExtInfoFieldNumber = 48;
    /// <summary>
    /// ExtInfo and InstrumentType, fields 48 and 49, carry the largest tags in the message: 386 and
    /// 394.
    /// </summary>
    private string extInfo_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string ExtInfo {
      get { return extInfo_; }
      set {
        extInfo_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "InstrumentType" field.</summary>
    public const int InstrumentTypeFieldNumber = 49;
    private string instrumentType_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string InstrumentType {
      get { return instrumentType_; }
      set {
        instrumentType_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>
    /// The as-cast turns an object of any other type, or null, into null, which the typed overload
    /// answers with false.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as FtdcDepthMarketDataField);
    }

    /// <summary>
    /// Compares field by field in declaration order and returns false at the first difference, so
    /// the cost depends on how early the two messages diverge.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(FtdcDepthMarketDataField other) {
      // A null argument is never equal, even though this instance may hold only defaults.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      // Same-reference shortcut that skips all 49 comparisons.
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // String == is ordinal and case-sensitive, so "abc" and "ABC" are different values.
      if (TradingDay != other.TradingDay) return false;
      if (InstrumentID != other.InstrumentID) return false;
      if (ExchangeID != other.ExchangeID) return false;
      if (ExchangeInstID != other.ExchangeInstID) return false;
      // Doubles are compared by BitwiseDoubleEqualityComparer, which compares the raw 64-bit
      // patterns. A NaN equals an identical NaN, and 0.0 differs from -0.0, unlike with the ==
      // operator.
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(LastPrice, other.LastPrice)) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(PreSettlementPrice, other.PreSettlementPrice)) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(PreClosePrice, other.PreClosePrice)) return false;
      // Integer fields use ordinary value equality, so 0L on one side and an explicitly assigned
      // 0L on the other are equal.
      if (PreOpenInterest != other.PreOpenInterest) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(OpenPrice, other.OpenPrice)) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(HighestPrice, other.HighestPrice)) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(LowestPrice, other.LowestPrice)) return false;
      if (Volume != other.Volume) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Turnover, other.Turnover)) return false;
      if (OpenInterest != other.OpenInterest) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(ClosePrice, other.ClosePrice)) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(SettlementPrice, other.SettlementPrice)) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(UpperLimitPrice, other.UpperLimitPrice)) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(LowerLimitPrice, other.LowerLimitPrice)) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(PreDelta, other.PreDelta)) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(CurrDelta, other.CurrDelta)) return false;
      if (UpdateTime != other.UpdateTime) return false;
      if (UpdateMillisec != other.UpdateMillisec) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(BidPrice1, other.BidPrice1)) return false;
      if (BidVolume1 != other.BidVolume1) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(AskPrice1, other.AskPrice1)) return false;
      if (AskVolume1 != other.AskVolume1) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(BidPrice2, other.BidPrice2)) return false;
      if (BidVolume2 != other.BidVolume2) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(AskPrice2, other.AskPrice2)) return false;
      if (AskVolume2 != other.AskVolume2) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(BidPrice3, other.BidPrice3)) return false;
      if (BidVolume3 != other.BidVolume3) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(AskPrice3, other.AskPrice3)) return false;
      if (AskVolume3 != other.AskVolume3) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(BidPrice4, other.BidPrice4)) return false;
      if (BidVolume4 != other.BidVolume4) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(AskPrice4, other.AskPrice4)) return false;
      if (AskVolume4 != other.AskVolume4) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(BidPrice5, other.BidPrice5)) return false;
      if (BidVolume5 != other.BidVolume5) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(AskPrice5, other.AskPrice5)) return false;
      if (AskVolume5 != other.AskVolume5) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(AveragePrice, other.AveragePrice)) return false;
      if (ActionDay != other.ActionDay) return false;
      if (InstrumentStatus != other.InstrumentStatus) return false;
      if (InstrumentName != other.InstrumentName) return false;
      if (TradingCount != other.TradingCount) return false;
      if (ExtInfo != other.ExtInfo) return false;
      if (InstrumentType != other.InstrumentType) return false;
      // Unknown fields are compared last. Two messages with the same known fields still differ if
      // only one of them carried an unrecognised tag.
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Starts from 1 and XORs in the hash of each field that is not at its default, the same fields
    /// WriteTo would write. A fresh instance with no unknown fields therefore hashes to 1.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // XOR ignores order, so swapping two same-typed values, such as BidVolume1 and AskVolume1,
      // gives the same hash. That is allowed because Equals still tells the two apart.
      if (TradingDay.Length != 0) hash ^= TradingDay.GetHashCode();
      if (InstrumentID.Length != 0) hash ^= InstrumentID.GetHashCode();
      if (ExchangeID.Length != 0) hash ^= ExchangeID.GetHashCode();
      if (ExchangeInstID.Length != 0) hash ^= ExchangeInstID.GetHashCode();
      // Doubles hash through the same bitwise comparer that Equals uses, so two NaN fields with
      // identical bits produce equal hashes as well as comparing equal.
      if (LastPrice != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(LastPrice);
      if (PreSettlementPrice != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(PreSettlementPrice);
      if (PreClosePrice != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(PreClosePrice);
      if (PreOpenInterest != 0L) hash ^= PreOpenInterest.GetHashCode();
      if (OpenPrice != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(OpenPrice);
      if (HighestPrice != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(HighestPrice);
      if (LowestPrice != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(LowestPrice);
      if (Volume != 0L) hash ^= Volume.GetHashCode();
      if (Turnover != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Turnover);
      if (OpenInterest != 0L) hash ^= OpenInterest.GetHashCode();
      if (ClosePrice != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(ClosePrice);
      if (SettlementPrice != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(SettlementPrice);
      if (UpperLimitPrice != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(UpperLimitPrice);
      if (LowerLimitPrice != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(LowerLimitPrice);
      if (PreDelta != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(PreDelta);
      if (CurrDelta != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(CurrDelta);
      if (UpdateTime.Length != 0) hash ^= UpdateTime.GetHashCode();
      if (UpdateMillisec != 0) hash ^= UpdateMillisec.GetHashCode();
      if (BidPrice1 != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(BidPrice1);
      if (BidVolume1 != 0) hash ^= BidVolume1.GetHashCode();
      if (AskPrice1 != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(AskPrice1);
      if (AskVolume1 != 0) hash ^= AskVolume1.GetHashCode();
      if (BidPrice2 != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(BidPrice2);
      if (BidVolume2 != 0) hash ^= BidVolume2.GetHashCode();
      if (AskPrice2 != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(AskPrice2);
      if (AskVolume2 != 0) hash ^= AskVolume2.GetHashCode();
      if (BidPrice3 != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(BidPrice3);
      if (BidVolume3 != 0) hash ^= BidVolume3.GetHashCode();
      if (AskPrice3 != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(AskPrice3);
      if (AskVolume3 != 0) hash ^= AskVolume3.GetHashCode();
      if (BidPrice4 != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(BidPrice4);
      if (BidVolume4 != 0) hash ^= BidVolume4.GetHashCode();
      if (AskPrice4 != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(AskPrice4);
      if (AskVolume4 != 0) hash ^= AskVolume4.GetHashCode();
      if (BidPrice5 != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(BidPrice5);
      if (BidVolume5 != 0) hash ^= BidVolume5.GetHashCode();
      if (AskPrice5 != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(AskPrice5);
      if (AskVolume5 != 0) hash ^= AskVolume5.GetHashCode();
      if (AveragePrice != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(AveragePrice);
      if (ActionDay.Length != 0) hash ^= ActionDay.GetHashCode();
      if (InstrumentStatus.Length != 0) hash ^= InstrumentStatus.GetHashCode();
      if (InstrumentName.Length != 0) hash ^= InstrumentName.GetHashCode();
      if (TradingCount != 0) hash ^= TradingCount.GetHashCode();
      if (ExtInfo.Length != 0) hash ^= ExtInfo.GetHashCode();
      if (InstrumentType.Length != 0) hash ^= InstrumentType.GetHashCode();
      // Unknown fields join the hash only when present, in line with the null-tolerant comparison
      // in Equals.
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    /// <summary>
    /// Produces a JSON rendering through JsonFormatter.ToDiagnosticString, which reads the message
    /// through Descriptor. The output is text, not the binary form that WriteTo produces.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Writes the tag bytes and then the value for each non-default field, in ascending field
    /// number, and appends unknown fields at the end. The bytes written must add up to exactly what
    /// CalculateSize returns, because the library sizes its output buffer from that figure in
    /// methods such as ToByteArray.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // Empty strings are skipped, so an empty TradingDay and an absent one produce the same
      // bytes.
      if (TradingDay.Length != 0) {
        // A raw tag is (field number << 3) | wire type. Field 1 with wire type 2
        // (length-delimited) gives 8 + 2 = 10.
        output.WriteRawTag(10);
        output.WriteString(TradingDay);
      }
      if (InstrumentID.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(InstrumentID);
      }
      if (ExchangeID.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(ExchangeID);
      }
      if (ExchangeInstID.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(ExchangeInstID);
      }
      // The != 0D test is false for both 0.0 and -0.0, so either one is left out and reads back as
      // 0.0. NaN passes the test and is written.
      if (LastPrice != 0D) {
        // Field 5 with wire type 1 (fixed 64-bit) gives 5 * 8 + 1 = 41, followed by the eight
        // little-endian bytes of the double.
        output.WriteRawTag(41);
        output.WriteDouble(LastPrice);
      }
      if (PreSettlementPrice != 0D) {
        output.WriteRawTag(49);
        output.WriteDouble(PreSettlementPrice);
      }
      if (PreClosePrice != 0D) {
        output.WriteRawTag(57);
        output.WriteDouble(PreClosePrice);
      }
      if (PreOpenInterest != 0L) {
        // Field 8 with wire type 0 (varint) gives 8 * 8 + 0 = 64.
        output.WriteRawTag(64);
        output.WriteInt64(PreOpenInterest);
      }
      if (OpenPrice != 0D) {
        output.WriteRawTag(73);
        output.WriteDouble(OpenPrice);
      }
      if (HighestPrice != 0D) {
        output.WriteRawTag(81);
        output.WriteDouble(HighestPrice);
      }
      if (LowestPrice != 0D) {
        output.WriteRawTag(89);
        output.WriteDouble(LowestPrice);
      }
      if (Volume != 0L) {
        // Field 12 as a varint gives 12 * 8 = 96, the last integer tag that still fits in one byte
        // here.
        output.WriteRawTag(96);
        output.WriteInt64(Volume);
      }
      if (Turnover != 0D) {
        output.WriteRawTag(105);
        output.WriteDouble(Turnover);
      }
      if (OpenInterest != 0L) {
        output.WriteRawTag(112);
        output.WriteInt64(OpenInterest);
      }
      if (ClosePrice != 0D) {
        output.WriteRawTag(121);
        output.WriteDouble(ClosePrice);
      }
      if (SettlementPrice != 0D) {
        // Field 16 as fixed 64-bit gives tag 129, which no longer fits in seven bits. It is
        // written as two varint bytes: 129 (low bits 1 plus the continuation bit 128) and 1 (129
        // >> 7).
        output.WriteRawTag(129, 1);
        output.WriteDouble(SettlementPrice);
      }
      if (UpperLimitPrice != 0D) {
        output.WriteRawTag(137, 1);
        output.WriteDouble(UpperLimitPrice);
      }
      if (LowerLimitPrice != 0D) {
        output.WriteRawTag(145, 1);
        output.WriteDouble(LowerLimitPrice);
      }
      if (PreDelta != 0D) {
        output.WriteRawTag(153, 1);
        output.WriteDouble(PreDelta);
      }
      if (CurrDelta != 0D) {
        output.WriteRawTag(161, 1);
        output.WriteDouble(CurrDelta);
      }
      if (UpdateTime.Length != 0) {
        output.WriteRawTag(170, 1);
        output.WriteString(UpdateTime);
      }
      if (UpdateMillisec != 0) {
        // Field 22 as a varint gives 176. That is 48 + 128 for the first byte and 176 >> 7 = 1 for
        // the second.
        output.WriteRawTag(176, 1);
        output.WriteInt32(UpdateMillisec);
      }
      if (BidPrice1 != 0D) {
        output.WriteRawTag(185, 1);
        output.WriteDouble(BidPrice1);
      }
      if (BidVolume1 != 0) {
        output.WriteRawTag(192, 1);
        output.WriteInt32(BidVolume1);
      }
      if (AskPrice1 != 0D) {
        output.WriteRawTag(201, 1);
        output.WriteDouble(AskPrice1);
      }
      if (AskVolume1 != 0) {
        output.WriteRawTag(208, 1);
        output.WriteInt32(AskVolume1);
      }
      if (BidPrice2 != 0D) {
        output.WriteRawTag(217, 1);
        output.WriteDouble(BidPrice2);
      }
      if (BidVolume2 != 0) {
        output.WriteRawTag(224, 1);
        output.WriteInt32(BidVolume2);
      }
      if (AskPrice2 != 0D) {
        output.WriteRawTag(233, 1);
        output.WriteDouble(AskPrice2);
      }
      if (AskVolume2 != 0) {
        output.WriteRawTag(240, 1);
        output.WriteInt32(AskVolume2);
      }
      if (BidPrice3 != 0D) {
        output.WriteRawTag(249, 1);
        output.WriteDouble(BidPrice3);
      }
      if (BidVolume3 != 0) {
        // Field 32 as a varint gives tag 256. Its low seven bits are 0, so the first byte is just
        // the continuation bit, 128, and the second is 256 >> 7 = 2.
        output.WriteRawTag(128, 2);
        output.WriteInt32(BidVolume3);
      }
      if (AskPrice3 != 0D) {
        output.WriteRawTag(137, 2);
        output.WriteDouble(AskPrice3);
      }
      if (AskVolume3 != 0) {
        output.WriteRawTag(144, 2);
        output.WriteInt32(AskVolume3);
      }
      if (BidPrice4 != 0D) {
        output.WriteRawTag(153, 2);
        output.WriteDouble(BidPrice4);
      }
      if (BidVolume4 != 0) {
        output.WriteRawTag(160, 2);
        output.WriteInt32(BidVolume4);
      }
      if (AskPrice4 != 0D) {
        output.WriteRawTag(169, 2);
        output.WriteDouble(AskPrice4);
      }
      if (AskVolume4 != 0) {
        output.WriteRawTag(176, 2);
        output.WriteInt32(AskVolume4);
      }
      if (BidPrice5 != 0D) {
        output.WriteRawTag(185, 2);
        output.WriteDouble(BidPrice5);
      }
      if (BidVolume5 != 0) {
        output.WriteRawTag(192, 2);
        output.WriteInt32(BidVolume5);
      }
      if (AskPrice5 != 0D) {
        output.WriteRawTag(201, 2);
        output.WriteDouble(AskPrice5);
      }
      if (AskVolume5 != 0) {
        output.WriteRawTag(208, 2);
        output.WriteInt32(AskVolume5);
      }
      if (AveragePrice != 0D) {
        output.WriteRawTag(217, 2);
        output.WriteDouble(AveragePrice);
      }
      if (ActionDay.Length != 0) {
        output.WriteRawTag(226, 2);
        output.WriteString(ActionDay);
      }
      if (InstrumentStatus.Length != 0) {
        output.WriteRawTag(234, 2);
        output.WriteString(InstrumentStatus);
      }
      if (InstrumentName.Length != 0) {
        output.WriteRawTag(242, 2);
        output.WriteString(InstrumentName);
      }
      if (TradingCount != 0) {
        output.WriteRawTag(248, 2);
        output.WriteInt32(TradingCount);
      }
      if (ExtInfo.Length != 0) {
        // Field 48 as a string gives 48 * 8 + 2 = 386. This splits into 386 - 384 = 2 plus the
        // continuation bit, giving 130, then 386 >> 7 = 3.
        output.WriteRawTag(130, 3);
        output.WriteString(ExtInfo);
      }
      if (InstrumentType.Length != 0) {
        output.WriteRawTag(138, 3);
        output.WriteString(InstrumentType);
      }
      // Unknown fields are appended after all known ones, so their original position among the
      // known fields is not kept when a message is re-encoded.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Mirrors WriteTo branch for branch, adding tag bytes plus payload for each non-default
      // field. Any field added to one method but not the other would make the size and the written
      // bytes disagree.
      int size = 0;
      if (TradingDay.Length != 0) {
        // ComputeStringSize counts the length prefix plus the UTF-8 bytes. For InstrumentID =
        // "abc" this gives 1 + (1 + 3) = 5 bytes in total.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(TradingDay);
      }
      if (InstrumentID.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(InstrumentID);
      }
      if (ExchangeID.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ExchangeID);
      }
      if (ExchangeInstID.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ExchangeInstID);
      }
      if (LastPrice != 0D) {
        // Doubles are fixed width, so the payload is always 8 bytes and no compute call is needed.
        // A message holding only InstrumentID "abc" and a LastPrice totals 5 + 9 = 14.
        size += 1 + 8;
      }
      if (PreSettlementPrice != 0D) {
        size += 1 + 8;
      }
      if (PreClosePrice != 0D) {
        size += 1 + 8;
      }
      if (PreOpenInterest != 0L) {
        // Varint size ranges from 1 to 10 bytes. A value of 300 needs 2, making 3 with the tag,
        // while any negative value needs 10.
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(PreOpenInterest);
      }
      if (OpenPrice != 0D) {
        size += 1 + 8;
      }
      if (HighestPrice != 0D) {
        size += 1 + 8;
      }
      if (LowestPrice != 0D) {
        size += 1 + 8;
      }
      if (Volume != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(Volume);
      }
      if (Turnover != 0D) {
        size += 1 + 8;
      }
      if (OpenInterest != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(OpenInterest);
      }
      if (ClosePrice != 0D) {
        size += 1 + 8;
      }
      if (SettlementPrice != 0D) {
        // A two-byte tag for fields 16 and above, matching the 129, 1 pair that WriteTo writes for
        // SettlementPrice.
        size += 2 + 8;
      }
      if (UpperLimitPrice != 0D) {
        size += 2 + 8;
      }
      if (LowerLimitPrice != 0D) {
        size += 2 + 8;
      }
      if (PreDelta != 0D) {
        size += 2 + 8;
      }
      if (CurrDelta != 0D) {
        size += 2 + 8;
      }
      if (UpdateTime.Length != 0) {
        size += 2 + pb::CodedOutputStream.ComputeStringSize(UpdateTime);
      }
      if (UpdateMillisec != 0) {
        // ComputeInt32Size sign-extends negative values to 10 bytes. An UpdateMillisec of 500
        // costs 2 tag bytes plus 2 payload bytes, making 4.
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(UpdateMillisec);
      }
      if (BidPrice1 != 0D) {
        size += 2 + 8;
      }
      if (BidVolume1 != 0) {
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(BidVolume1);
      }
      if (AskPrice1 != 0D) {
        size += 2 + 8;
      }
      if (AskVolume1 != 0) {
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(AskVolume1);
      }
      if (BidPrice2 != 0D) {
        size += 2 + 8;
      }
      if (BidVolume2 != 0) {
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(BidVolume2);
      }
      if (AskPrice2 != 0D) {
        size += 2 + 8;
      }
      if (AskVolume2 != 0) {
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(AskVolume2);
      }
      if (BidPrice3 != 0D) {
        size += 2 + 8;
      }
      if (BidVolume3 != 0) {
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(BidVolume3);
      }
      if (AskPrice3 != 0D) {
        size += 2 + 8;
      }
      if (AskVolume3 != 0) {
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(AskVolume3);
      }
      if (BidPrice4 != 0D) {
        size += 2 + 8;
      }
      if (BidVolume4 != 0) {
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(BidVolume4);
      }
      if (AskPrice4 != 0D) {
        size += 2 + 8;
      }
      if (AskVolume4 != 0) {
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(AskVolume4);
      }
      if (BidPrice5 != 0D) {
        size += 2 + 8;
      }
      if (BidVolume5 != 0) {
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(BidVolume5);
      }
      if (AskPrice5 != 0D) {
        size += 2 + 8;
      }
      if (AskVolume5 != 0) {
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(AskVolume5);
      }
      if (AveragePrice != 0D) {
        size += 2 + 8;
      }
      if (ActionDay.Length != 0) {
        size += 2 + pb::CodedOutputStream.ComputeStringSize(ActionDay);
      }
      if (InstrumentStatus.Length != 0) {
        size += 2 + pb::CodedOutputStream.ComputeStringSize(InstrumentStatus);
      }
      if (InstrumentName.Length != 0) {
        size += 2 + pb::CodedOutputStream.ComputeStringSize(InstrumentName);
      }
      if (TradingCount != 0) {
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(TradingCount);
      }
      if (ExtInfo.Length != 0) {
        size += 2 + pb::CodedOutputStream.ComputeStringSize(ExtInfo);
      }
      if (InstrumentType.Length != 0) {
        size += 2 + pb::CodedOutputStream.ComputeStringSize(InstrumentType);
      }
      // Unknown fields add their own encoded size, matching what _unknownFields.WriteTo appends.
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Overwrites only the fields for which other holds a non-default value; zeros and empty
    /// strings in other are treated as absent. For example, if this has LastPrice 10.5 and other
    /// has LastPrice 0 and Volume 7, the result keeps LastPrice 10.5 and takes Volume 7.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(FtdcDepthMarketDataField other) {
      // A null argument is a no-op, not an error, so callers can merge an optional message without
      // testing it first.
      if (other == null) {
        return;
      }
      // Strings are assigned through the setter. The source value is already non-null, so the
      // check always passes here.
      if (other.TradingDay.Length != 0) {
        TradingDay = other.TradingDay;
      }
      if (other.InstrumentID.Length != 0) {
        InstrumentID = other.InstrumentID;
      }
      if (other.ExchangeID.Length != 0) {
        ExchangeID = other.ExchangeID;
      }
      if (other.ExchangeInstID.Length != 0) {
        ExchangeInstID = other.ExchangeInstID;
      }
      // The same != 0D test as WriteTo, so a -0.0 in other does not overwrite a non-zero price
      // here.
      if (other.LastPrice != 0D) {
        LastPrice = other.LastPrice;
      }
      if (other.PreSettlementPrice != 0D) {
        PreSettlementPrice = other.PreSettlementPrice;
      }
      if (other.PreClosePrice != 0D) {
        PreClosePrice = other.PreClosePrice;
      }
      if (other.PreOpenInterest != 0L) {
        PreOpenInterest = other.PreOpenInterest;
      }
      if (other.OpenPrice != 0D) {
        OpenPrice = other.OpenPrice;
      }
      if (other.HighestPrice != 0D) {
        HighestPrice = other.HighestPrice;
      }
      if (other.LowestPrice != 0D) {
        LowestPrice = other.LowestPrice;
      }
      if (other.Volume != 0L) {
        Volume = other.Volume;
      }
      if (other.Turnover != 0D) {
        Turnover = other.Turnover;
      }
      if (other.OpenInterest != 0L) {
        OpenInterest = other.OpenInterest;
      }
      if (other.ClosePrice != 0D) {
        ClosePrice = other.ClosePrice;
      }
      if (other.SettlementPrice != 0D) {
        SettlementPrice = other.SettlementPrice;
      }
      if (other.UpperLimitPrice != 0D) {
        UpperLimitPrice = other.UpperLimitPrice;
      }
      if (other.LowerLimitPrice != 0D) {
        LowerLimitPrice = other.LowerLimitPrice;
      }
      if (other.PreDelta != 0D) {
        PreDelta = other.PreDelta;
      }
      if (other.CurrDelta != 0D) {
        CurrDelta = other.CurrDelta;
      }
      if (other.UpdateTime.Length != 0) {
        UpdateTime = other.UpdateTime;
      }
      if (other.UpdateMillisec != 0) {
        UpdateMillisec = other.UpdateMillisec;
      }
      if (other.BidPrice1 != 0D) {
        BidPrice1 = other.BidPrice1;
      }
      if (other.BidVolume1 != 0) {
        BidVolume1 = other.BidVolume1;
      }
      if (other.AskPrice1 != 0D) {
        AskPrice1 = other.AskPrice1;
      }
      if (other.AskVolume1 != 0) {
        AskVolume1 = other.AskVolume1;
      }
      if (other.BidPrice2 != 0D) {
        BidPrice2 = other.BidPrice2;
      }
      if (other.BidVolume2 != 0) {
        BidVolume2 = other.BidVolume2;
      }
      if (other.AskPrice2 != 0D) {
        AskPrice2 = other.AskPrice2;
      }
      if (other.AskVolume2 != 0) {
        AskVolume2 = other.AskVolume2;
      }
      if (other.BidPrice3 != 0D) {
        BidPrice3 = other.BidPrice3;
      }
      if (other.BidVolume3 != 0) {
        BidVolume3 = other.BidVolume3;
      }
      if (other.AskPrice3 != 0D) {
        AskPrice3 = other.AskPrice3;
      }
      if (other.AskVolume3 != 0) {
        AskVolume3 = other.AskVolume3;
      }
      if (other.BidPrice4 != 0D) {
        BidPrice4 = other.BidPrice4;
      }
      if (other.BidVolume4 != 0) {
        BidVolume4 = other.BidVolume4;
      }
      if (other.AskPrice4 != 0D) {
        AskPrice4 = other.AskPrice4;
      }
      if (other.AskVolume4 != 0) {
        AskVolume4 = other.AskVolume4;
      }
      if (other.BidPrice5 != 0D) {
        BidPrice5 = other.BidPrice5;
      }
      if (other.BidVolume5 != 0) {
        BidVolume5 = other.BidVolume5;
      }
      if (other.AskPrice5 != 0D) {
        AskPrice5 = other.AskPrice5;
      }
      if (other.AskVolume5 != 0) {
        AskVolume5 = other.AskVolume5;
      }
      if (other.AveragePrice != 0D) {
        AveragePrice = other.AveragePrice;
      }
      if (other.ActionDay.Length != 0) {
        ActionDay = other.ActionDay;
      }
      if (other.InstrumentStatus.Length != 0) {
        InstrumentStatus = other.InstrumentStatus;
      }
      if (other.InstrumentName.Length != 0) {
        InstrumentName = other.InstrumentName;
      }
      if (other.TradingCount != 0) {
        TradingCount = other.TradingCount;
      }
      if (other.ExtInfo.Length != 0) {
        ExtInfo = other.ExtInfo;
      }
      if (other.InstrumentType.Length != 0) {
        InstrumentType = other.InstrumentType;
      }
      // Unknown fields from both sides are combined. The static call returns the merged set, so
      // its result has to be stored back into _unknownFields.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Reads one message's worth of tags and sets the matching property for each one it recognises.
    /// Fields absent from the input keep whatever this instance already held, so parsing into a
    /// non-empty instance merges rather than replaces.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop. A field that appears more
      // than once keeps the last value read.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any tag not listed below is stored in _unknownFields rather than dropped or
            // rejected. This includes a known field number sent with another wire type: field 5
            // sent as a varint arrives as tag 40, not 41.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          // Tag 10 is field 1 as a length-delimited string. ReadString decodes the length prefix
          // and then the UTF-8 bytes.
          case 10: {
            TradingDay = input.ReadString();
            break;
          }
          case 18: {
            InstrumentID = input.ReadString();
            break;
          }
          case 26: {
            ExchangeID = input.ReadString();
            break;
          }
          case 34: {
            ExchangeInstID = input.ReadString();
            break;
          }
          // Tag 41 is field 5 as fixed 64-bit. ReadDouble consumes exactly eight bytes.
          case 41: {
            LastPrice = input.ReadDouble();
            break;
          }
          case 49: {
            PreSettlementPrice = input.ReadDouble();
            break;
          }
          case 57: {
            PreClosePrice = input.ReadDouble();
            break;
          }
          // Tag 64 is field 8 as a varint. ReadInt64 decodes up to ten bytes into a signed long.
          case 64: {
            PreOpenInterest = input.ReadInt64();
            break;
          }
          case 73: {
            OpenPrice = input.ReadDouble();
            break;
          }
          case 81: {
            HighestPrice = input.ReadDouble();
            break;
          }
          case 89: {
            LowestPrice = input.ReadDouble();
            break;
          }
          case 96: {
            Volume = input.ReadInt64();
            break;
          }
          case 105: {
            Turnover = input.ReadDouble();
            break;
          }
          case 112: {
            OpenInterest = input.ReadInt64();
            break;
          }
          case 121: {
            ClosePrice = input.ReadDouble();
            break;
          }
          // Tag 129 is field 16. ReadTag has already combined the two bytes 129, 1 that WriteTo
          // writes into this single value: 1 + 1 * 128 = 129.
          case 129: {
            SettlementPrice = input.ReadDouble();
            break;
          }
          case 137: {
            UpperLimitPrice = input.ReadDouble();
            break;
          }
          case 145: {
            LowerLimitPrice = input.ReadDouble();
            break;
          }
          case 153: {
            PreDelta = input.ReadDouble();
            break;
          }
          case 161: {
            CurrDelta = input.ReadDouble();
            break;
          }
          case 170: {
            UpdateTime = input.ReadString();
            break;
          }
          // Tag 176 is field 22 as a varint, read from the bytes 176, 1 (48 + 1 * 128).
          case 176: {
            UpdateMillisec = input.ReadInt32();
            break;
          }
          case 185: {
            BidPrice1 = input.ReadDouble();
            break;
          }
          case 192: {
            BidVolume1 = input.ReadInt32();
            break;
          }
          case 201: {
            AskPrice1 = input.ReadDouble();
            break;
          }
          case 208: {
            AskVolume1 = input.ReadInt32();
            break;
          }
          case 217: {
            BidPrice2 = input.ReadDouble();
            break;
          }
          case 224: {
            BidVolume2 = input.ReadInt32();
            break;
          }
          case 233: {
            AskPrice2 = input.ReadDouble();
            break;
          }
          case 240: {
            AskVolume2 = input.ReadInt32();
            break;
          }
          case 249: {
            BidPrice3 = input.ReadDouble();
            break;
          }
          // Tag 256 is field 32 as a varint, decoded from the bytes 128, 2: 0 + 2 * 128.
          case 256: {
            BidVolume3 = input.ReadInt32();
            break;
          }
          case 265: {
            AskPrice3 = input.ReadDouble();
            break;
          }
          case 272: {
            AskVolume3 = input.ReadInt32();
            break;
          }
          case 281: {
            BidPrice4 = input.ReadDouble();
            break;
          }
          case 288: {
            BidVolume4 = input.ReadInt32();
            break;
          }
          case 297: {
            AskPrice4 = input.ReadDouble();
            break;
          }
          case 304: {
            AskVolume4 = input.ReadInt32();
            break;
          }
          case 313: {
            BidPrice5 = input.ReadDouble();
            break;
          }
          case 320: {
            BidVolume5 = input.ReadInt32();
            break;
          }
          case 329: {
            AskPrice5 = input.ReadDouble();
            break;
          }
          case 336: {
            AskVolume5 = input.ReadInt32();
            break;
          }
          case 345: {
            AveragePrice = input.ReadDouble();
            break;
          }
          case 354: {
            ActionDay = input.ReadString();
            break;
          }
          case 362: {
            InstrumentStatus = input.ReadString();
            break;
          }
          case 370: {
            InstrumentName = input.ReadString();
            break;
          }
          case 376: {
            TradingCount = input.ReadInt32();
            break;
          }
          // Tag 386 matches the bytes 130, 3 written by WriteTo: 2 + 3 * 128 = 386.
          case 386: {
            ExtInfo = input.ReadString();
            break;
          }
          // Tag 394, field 49 as a string, is the highest tag this switch recognises. Anything
          // larger falls to the default branch above.
          case 394: {
            InstrumentType = input.ReadString();
            break;
          }
        }
      }
    }
  }
  #endregion

}

#endregion Designer generated code
