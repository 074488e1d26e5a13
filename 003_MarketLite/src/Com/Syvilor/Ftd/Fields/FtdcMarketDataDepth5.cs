/*
 * Holds three message types that read and write themselves in the Protocol Buffers binary wire
 * format: two with a pair of double and int values each, and one with seven strings and an int.
 * For each type, the static Parser creates an empty instance, and MergeFrom(CodedInputStream)
 * fills it by reading tags until the input ends, keeping any unrecognised ones in _unknownFields.
 * WriteTo emits the known fields in field-number order and then the unknown ones, and
 * CalculateSize must count exactly the bytes WriteTo produces. A field set to zero or an empty
 * string is skipped by WriteTo, CalculateSize, GetHashCode and MergeFrom(other), so a default
 * value cannot be told apart from an absent one.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Syvilor.Ftd.Fields {

  /// <summary>
  ///&lt;档位4买方
  ///</summary>
  public sealed partial class FtdcMarketDataBid45Field : pb::IMessage<FtdcMarketDataBid45Field> {
    /// <summary>
    /// This parser is shared by every caller, and its factory makes a new empty instance for each
    /// parse. Decoding therefore always starts from default values before
    /// MergeFrom(CodedInputStream) overwrites them.
    /// </summary>
    private static readonly pb::MessageParser<FtdcMarketDataBid45Field> _parser = new pb::MessageParser<FtdcMarketDataBid45Field>(() => new FtdcMarketDataBid45Field());
    /// <summary>
    /// Stays null until input brings a tag this type does not recognise. WriteTo, CalculateSize,
    /// Equals and GetHashCode all include it, so such data survives a read-then-write round trip
    /// unchanged.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<FtdcMarketDataBid45Field> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Returns entry 11 of the message type list in FieldsReflection's file descriptor.
      // Reflection and JsonFormatter use that entry to describe this type, so the index has to
      // point at this message's own descriptor.
      get { return global::Com.Syvilor.Ftd.Fields.FieldsReflection.Descriptor.MessageTypes[11]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FtdcMarketDataBid45Field() {
      // OnConstruction is a partial method. If no part implements it, the language removes the
      // call. If one does, it also runs for copies, because the copy constructor chains here
      // first.
      OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FtdcMarketDataBid45Field(FtdcMarketDataBid45Field other) : this() {
      // Copies the four value fields straight across and clones the unknown field set instead of
      // sharing it, so merging more data into the copy leaves the source alone.
      bidPrice4_ = other.bidPrice4_;
      bidVolume4_ = other.bidVolume4_;
      bidPrice5_ = other.bidPrice5_;
      bidVolume5_ = other.bidVolume5_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FtdcMarketDataBid45Field Clone() {
      // Builds the copy through the copy constructor, so the copy and the original can be changed
      // independently.
      return new FtdcMarketDataBid45Field(this);
    }

    /// <summary>Field number for the "BidPrice4" field.</summary>
    public const int BidPrice4FieldNumber = 1;
    /// <summary>
    /// Zero is both the default and the absent state on the wire. WriteTo skips a price of 0.0, so
    /// after decoding an explicit zero looks the same as a missing field.
    /// </summary>
    private double bidPrice4_;
    /// <summary>
    ///买方档位
    ///</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double BidPrice4 {
      get { return bidPrice4_; }
      // Any double is accepted, including NaN, infinities and negatives; no range check is made.
      set {
        bidPrice4_ = value;
      }
    }

    /// <summary>Field number for the "BidVolume4" field.</summary>
    public const int BidVolume4FieldNumber = 2;
    /// <summary>
    /// Signed 32-bit. A negative volume still encodes, but as a ten-byte varint (see
    /// CalculateSize), because int32 values are sign-extended on the wire.
    /// </summary>
    private int bidVolume4_;
    /// <summary>
    ///买方档位
    ///</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int BidVolume4 {
      get { return bidVolume4_; }
      set {
        bidVolume4_ = value;
      }
    }

    /// <summary>Field number for the "BidPrice5" field.</summary>
    public const int BidPrice5FieldNumber = 3;
    private double bidPrice5_;
    /// <summary>
    ///买方档位
    ///</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double BidPrice5 {
      get { return bidPrice5_; }
      set {
        bidPrice5_ = value;
      }
    }

    /// <summary>Field number for the "BidVolume5" field.</summary>
    public const int BidVolume5FieldNumber = 4;
    private int bidVolume5_;
    /// <summary>
    ///买方档位
    ///</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int BidVolume5 {
      get { return bidVolume5_; }
      set {
        bidVolume5_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      // The as cast gives null for an object of another type, and the typed overload turns that
      // null into false.
      return Equals(other as FtdcMarketDataBid45Field);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(FtdcMarketDataBid45Field other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Doubles are compared by bit pattern, unlike ==. A NaN equals a NaN with the same bits,
      // while 0.0 and -0.0 compare unequal.
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(BidPrice4, other.BidPrice4)) return false;
      if (BidVolume4 != other.BidVolume4) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(BidPrice5, other.BidPrice5)) return false;
      if (BidVolume5 != other.BidVolume5) return false;
      // The static object.Equals treats two null sets as equal. Otherwise an unrecognised field
      // carried by only one message makes the two messages unequal even if every known value
      // matches.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Starts at 1 and XORs in the hash of each non-zero field. A zero field adds nothing on
      // either side, so messages that Equals treats as equal always hash alike.
      int hash = 1;
      if (BidPrice4 != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(BidPrice4);
      if (BidVolume4 != 0) hash ^= BidVolume4.GetHashCode();
      if (BidPrice5 != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(BidPrice5);
      if (BidVolume5 != 0) hash ^= BidVolume5.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      // Produces JsonFormatter's diagnostic JSON form, which suits logging and debugging output.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // Each field is written as a one-byte tag, computed as (field number << 3) | wire type,
      // followed by its value. Tag 9 is field 1 with wire type 1 (fixed 64-bit), and tag 16 is
      // field 2 with wire type 0 (varint). -0.0 also fails the != 0D test, so it is omitted and
      // reads back as +0.0.
      if (BidPrice4 != 0D) {
        output.WriteRawTag(9);
        output.WriteDouble(BidPrice4);
      }
      if (BidVolume4 != 0) {
        output.WriteRawTag(16);
        output.WriteInt32(BidVolume4);
      }
      if (BidPrice5 != 0D) {
        output.WriteRawTag(25);
        output.WriteDouble(BidPrice5);
      }
      if (BidVolume5 != 0) {
        output.WriteRawTag(32);
        output.WriteInt32(BidVolume5);
      }
      // Unknown fields are written last, after all known ones, reproducing bytes this type could
      // not interpret.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Mirrors WriteTo check for check. A double costs 1 tag byte plus 8 fixed bytes. An int32
      // costs 1 tag byte plus its varint length: BidVolume4 = 300 needs 2 varint bytes, giving 3
      // in total, and any negative value needs 10.
      int size = 0;
      if (BidPrice4 != 0D) {
        size += 1 + 8;
      }
      if (BidVolume4 != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(BidVolume4);
      }
      if (BidPrice5 != 0D) {
        size += 1 + 8;
      }
      if (BidVolume5 != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(BidVolume5);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(FtdcMarketDataBid45Field other) {
      // Merging from null changes nothing.
      if (other == null) {
        return;
      }
      // Only non-zero source values overwrite existing ones, so a merge can never reset a field to
      // zero. To clear a field, assign 0 directly.
      if (other.BidPrice4 != 0D) {
        BidPrice4 = other.BidPrice4;
      }
      if (other.BidVolume4 != 0) {
        BidVolume4 = other.BidVolume4;
      }
      if (other.BidPrice5 != 0D) {
        BidPrice5 = other.BidPrice5;
      }
      if (other.BidVolume5 != 0) {
        BidVolume5 = other.BidVolume5;
      }
      // The unknown fields of both messages are combined rather than one replacing the other.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or of the current length limit, and that ends
      // the loop. If a field appears more than once, the last value read wins.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Every tag not matched below is kept in _unknownFields instead of being dropped. This
            // includes a known field number arriving with a different wire type, since that gives
            // a different tag value.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          // These case values must equal the tags WriteTo writes. 9, 16, 25 and 32 are fields 1 to
          // 4 shifted left by 3, with wire type 1 for the doubles and 0 for the int32s; for
          // example 25 = (3 << 3) | 1.
          case 9: {
            BidPrice4 = input.ReadDouble();
            break;
          }
          case 16: {
            BidVolume4 = input.ReadInt32();
            break;
          }
          case 25: {
            BidPrice5 = input.ReadDouble();
            break;
          }
          case 32: {
            BidVolume5 = input.ReadInt32();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  ///&lt;档位4卖方
  ///</summary>
  public sealed partial class FtdcMarketDataAsk45Field : pb::IMessage<FtdcMarketDataAsk45Field> {
    /// <summary>
    /// Shares the bid-side type's layout but is a separate message. Its parser produces only this
    /// type, and Equals rejects a bid-side object with identical numbers because the as cast yields
    /// null.
    /// </summary>
    private static readonly pb::MessageParser<FtdcMarketDataAsk45Field> _parser = new pb::MessageParser<FtdcMarketDataAsk45Field>(() => new FtdcMarketDataAsk45Field());
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<FtdcMarketDataAsk45Field> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Uses entry 12 of FieldsReflection's message type list; for reflection and JSON output to
      // match, that entry must describe exactly the fields declared below.
      get { return global::Com.Syvilor.Ftd.Fields.FieldsReflection.Descriptor.MessageTypes[12]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FtdcMarketDataAsk45Field() {
      OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FtdcMarketDataAsk45Field(FtdcMarketDataAsk45Field other) : this() {
      askPrice4_ = other.askPrice4_;
      askVolume4_ = other.askVolume4_;
      askPrice5_ = other.askPrice5_;
      askVolume5_ = other.askVolume5_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FtdcMarketDataAsk45Field Clone() {
      return new FtdcMarketDataAsk45Field(this);
    }

    /// <summary>Field number for the "AskPrice4" field.</summary>
    public const int AskPrice4FieldNumber = 1;
    /// <summary>
    /// The ask prices and volumes use the same field numbers and tags as the bid-side ones. Bytes
    /// written by either type therefore parse into the other without error, and only the receiving
    /// type decides which side the numbers belong to.
    /// </summary>
    private double askPrice4_;
    /// <summary>
    ///卖方档位
    ///</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double AskPrice4 {
      get { return askPrice4_; }
      set {
        askPrice4_ = value;
      }
    }

    /// <summary>Field number for the "AskVolume4" field.</summary>
    public const int AskVolume4FieldNumber = 2;
    private int askVolume4_;
    /// <summary>
    ///卖方档位
    ///</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int AskVolume4 {
      get { return askVolume4_; }
      set {
        askVolume4_ = value;
      }
    }

    /// <summary>Field number for the "AskPrice5" field.</summary>
    public const int AskPrice5FieldNumber = 3;
    private double askPrice5_;
    /// <summary>
    ///卖方档位
    ///</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public double AskPrice5 {
      get { return askPrice5_; }
      set {
        askPrice5_ = value;
      }
    }

    /// <summary>Field number for the "AskVolume5" field.</summary>
    public const int AskVolume5FieldNumber = 4;
    /// <summary>
    /// Like the other int fields, no range is enforced, and zero doubles as the "not present" value
    /// on the wire.
    /// </summary>
    private int askVolume5_;
    /// <summary>
    ///卖方档位
    ///</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int AskVolume5 {
      get { return askVolume5_; }
      set {
        askVolume5_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as FtdcMarketDataAsk45Field);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(FtdcMarketDataAsk45Field other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // A NaN price compares equal to itself here because the comparison works on raw bits.
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(AskPrice4, other.AskPrice4)) return false;
      if (AskVolume4 != other.AskVolume4) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(AskPrice5, other.AskPrice5)) return false;
      if (AskVolume5 != other.AskVolume5) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // XOR lets fields contribute in any order, but the result still depends only on non-zero
      // values and the unknown set.
      if (AskPrice4 != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(AskPrice4);
      if (AskVolume4 != 0) hash ^= AskVolume4.GetHashCode();
      if (AskPrice5 != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(AskPrice5);
      if (AskVolume5 != 0) hash ^= AskVolume5.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // If all four values are zero and there are no unknown fields, nothing is written at all,
      // and CalculateSize returns 0 for the same state.
      if (AskPrice4 != 0D) {
        output.WriteRawTag(9);
        output.WriteDouble(AskPrice4);
      }
      if (AskVolume4 != 0) {
        output.WriteRawTag(16);
        output.WriteInt32(AskVolume4);
      }
      if (AskPrice5 != 0D) {
        output.WriteRawTag(25);
        output.WriteDouble(AskPrice5);
      }
      if (AskVolume5 != 0) {
        output.WriteRawTag(32);
        output.WriteInt32(AskVolume5);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Example: AskPrice4 = 10.5 and AskVolume4 = 7 with the rest zero gives (1 + 8) + (1 + 1) =
      // 11 bytes.
      int size = 0;
      if (AskPrice4 != 0D) {
        size += 1 + 8;
      }
      if (AskVolume4 != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(AskVolume4);
      }
      if (AskPrice5 != 0D) {
        size += 1 + 8;
      }
      if (AskVolume5 != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(AskVolume5);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(FtdcMarketDataAsk45Field other) {
      if (other == null) {
        return;
      }
      // A zero-valued source field counts as unset and leaves this instance's value in place.
      if (other.AskPrice4 != 0D) {
        AskPrice4 = other.AskPrice4;
      }
      if (other.AskVolume4 != 0) {
        AskVolume4 = other.AskVolume4;
      }
      if (other.AskPrice5 != 0D) {
        AskPrice5 = other.AskPrice5;
      }
      if (other.AskVolume5 != 0) {
        AskVolume5 = other.AskVolume5;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // Reads until ReadTag reports 0. Each recognised tag overwrites its property, so repeated
      // occurrences keep the last value.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unmatched tags are kept whole, so WriteTo later emits them again unchanged.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 9: {
            AskPrice4 = input.ReadDouble();
            break;
          }
          case 16: {
            AskVolume4 = input.ReadInt32();
            break;
          }
          case 25: {
            AskPrice5 = input.ReadDouble();
            break;
          }
          case 32: {
            AskVolume5 = input.ReadInt32();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  ///行情-合约更新时间-包身
  ///</summary>
  public sealed partial class FtdcMarketDataUpdateTimeField : pb::IMessage<FtdcMarketDataUpdateTimeField> {
    /// <summary>
    /// Each parse gets a new instance whose strings all start empty.
    /// </summary>
    private static readonly pb::MessageParser<FtdcMarketDataUpdateTimeField> _parser = new pb::MessageParser<FtdcMarketDataUpdateTimeField>(() => new FtdcMarketDataUpdateTimeField());
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<FtdcMarketDataUpdateTimeField> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Uses entry 13 of FieldsReflection's message type list; the descriptor found there drives
      // reflection and JSON output for this type.
      get { return global::Com.Syvilor.Ftd.Fields.FieldsReflection.Descriptor.MessageTypes[13]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FtdcMarketDataUpdateTimeField() {
      OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FtdcMarketDataUpdateTimeField(FtdcMarketDataUpdateTimeField other) : this() {
      // Strings are immutable, so copying the references already gives the copy independent
      // values; only the unknown field set needs an explicit clone.
      instrumentID_ = other.instrumentID_;
      updateTime_ = other.updateTime_;
      updateMillisec_ = other.updateMillisec_;
      actionDay_ = other.actionDay_;
      exchangeID_ = other.exchangeID_;
      extInfo_ = other.extInfo_;
      instrumentType_ = other.instrumentType_;
      instrumentStatus_ = other.instrumentStatus_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FtdcMarketDataUpdateTimeField Clone() {
      return new FtdcMarketDataUpdateTimeField(this);
    }

    /// <summary>Field number for the "InstrumentID" field.</summary>
    public const int InstrumentIDFieldNumber = 1;
    /// <summary>
    /// String fields start empty rather than null, and every setter passes the value through
    /// CheckNotNull, which throws ArgumentNullException on null. This keeps every string non-null,
    /// so the .Length checks in WriteTo, CalculateSize, GetHashCode and MergeFrom never meet a null
    /// reference.
    /// </summary>
    private string instrumentID_ = "";
    /// <summary>
    ///合约代码
    ///</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string InstrumentID {
      get { return instrumentID_; }
      set {
        instrumentID_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "UpdateTime" field.</summary>
    public const int UpdateTimeFieldNumber = 2;
    /// <summary>
    /// Kept as free text; nothing in this type parses it or checks its format.
    /// </summary>
    private string updateTime_ = "";
    /// <summary>
    ///最后修改时间
    ///</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string UpdateTime {
      get { return updateTime_; }
      set {
        updateTime_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "UpdateMillisec" field.</summary>
    public const int UpdateMillisecFieldNumber = 3;
    /// <summary>
    /// Plain int with no range check; zero is omitted on the wire like the other defaults.
    /// </summary>
    private int updateMillisec_;
    /// <summary>
    ///最后修改毫秒
    ///</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int UpdateMillisec {
      get { return updateMillisec_; }
      set {
        updateMillisec_ = value;
      }
    }

    /// <summary>Field number for the "ActionDay" field.</summary>
    public const int ActionDayFieldNumber = 4;
    /// <summary>
    /// As with the other strings, an empty value means absent: it is not written and is ignored by
    /// MergeFrom(other).
    /// </summary>
    private string actionDay_ = "";
    /// <summary>
    ///交易日期
    ///</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string ActionDay {
      get { return actionDay_; }
      set {
        actionDay_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "ExchangeID" field.</summary>
    public const int ExchangeIDFieldNumber = 5;
    private string exchangeID_ = "";
    /// <summary>
    /// 交易所代码
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string ExchangeID {
      get { return exchangeID_; }
      set {
        exchangeID_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "ExtInfo" field.</summary>
    public const int ExtInfoFieldNumber = 6;
    private string extInfo_ = "";
    /// <summary>
    /// 扩展的信息
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string ExtInfo {
      get { return extInfo_; }
      set {
        extInfo_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "InstrumentType" field.</summary>
    public const int InstrumentTypeFieldNumber = 7;
    private string instrumentType_ = "";
    /// <summary>
    /// 合约的类型
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string InstrumentType {
      get { return instrumentType_; }
      set {
        instrumentType_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "InstrumentStatus" field.</summary>
    public const int InstrumentStatusFieldNumber = 8;
    private string instrumentStatus_ = "";
    /// <summary>
    /// 合约的交易状态
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string InstrumentStatus {
      get { return instrumentStatus_; }
      set {
        instrumentStatus_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as FtdcMarketDataUpdateTimeField);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(FtdcMarketDataUpdateTimeField other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Strings are compared with the string != operator, which compares characters ordinally and
      // is case-sensitive.
      if (InstrumentID != other.InstrumentID) return false;
      if (UpdateTime != other.UpdateTime) return false;
      if (UpdateMillisec != other.UpdateMillisec) return false;
      if (ActionDay != other.ActionDay) return false;
      if (ExchangeID != other.ExchangeID) return false;
      if (ExtInfo != other.ExtInfo) return false;
      if (InstrumentType != other.InstrumentType) return false;
      if (InstrumentStatus != other.InstrumentStatus) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // Empty strings are skipped, just as WriteTo omits them, so a hash depends only on the
      // values that would be written.
      if (InstrumentID.Length != 0) hash ^= InstrumentID.GetHashCode();
      if (UpdateTime.Length != 0) hash ^= UpdateTime.GetHashCode();
      if (UpdateMillisec != 0) hash ^= UpdateMillisec.GetHashCode();
      if (ActionDay.Length != 0) hash ^= ActionDay.GetHashCode();
      if (ExchangeID.Length != 0) hash ^= ExchangeID.GetHashCode();
      if (ExtInfo.Length != 0) hash ^= ExtInfo.GetHashCode();
      if (InstrumentType.Length != 0) hash ^= InstrumentType.GetHashCode();
      if (InstrumentStatus.Length != 0) hash ^= InstrumentStatus.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // String fields use wire type 2, length-delimited. Tag 10 = (1 << 3) | 2 for field 1, and
      // 18, 34, 42, 50, 58 and 66 follow for fields 2 and 4 to 8. UpdateMillisec's tag 24 = (3 <<
      // 3) | 0 marks a varint.
      if (InstrumentID.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(InstrumentID);
      }
      if (UpdateTime.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(UpdateTime);
      }
      if (UpdateMillisec != 0) {
        output.WriteRawTag(24);
        output.WriteInt32(UpdateMillisec);
      }
      if (ActionDay.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(ActionDay);
      }
      if (ExchangeID.Length != 0) {
        output.WriteRawTag(42);
        output.WriteString(ExchangeID);
      }
      if (ExtInfo.Length != 0) {
        output.WriteRawTag(50);
        output.WriteString(ExtInfo);
      }
      if (InstrumentType.Length != 0) {
        output.WriteRawTag(58);
        output.WriteString(InstrumentType);
      }
      if (InstrumentStatus.Length != 0) {
        output.WriteRawTag(66);
        output.WriteString(InstrumentStatus);
      }
      // The unknown fields follow field 8, so the output keeps any data this type could not
      // interpret.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // ComputeStringSize counts the UTF-8 byte length plus its varint length prefix. A
      // two-character ASCII InstrumentID costs 1 tag + 1 prefix + 2 bytes = 4. Non-ASCII
      // characters take more than one byte each, so the size can exceed the character count.
      int size = 0;
      if (InstrumentID.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(InstrumentID);
      }
      if (UpdateTime.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(UpdateTime);
      }
      if (UpdateMillisec != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(UpdateMillisec);
      }
      if (ActionDay.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ActionDay);
      }
      if (ExchangeID.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ExchangeID);
      }
      if (ExtInfo.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ExtInfo);
      }
      if (InstrumentType.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(InstrumentType);
      }
      if (InstrumentStatus.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(InstrumentStatus);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(FtdcMarketDataUpdateTimeField other) {
      if (other == null) {
        return;
      }
      // An empty source string counts as unset, so a merge cannot blank out a value already held
      // here.
      if (other.InstrumentID.Length != 0) {
        InstrumentID = other.InstrumentID;
      }
      if (other.UpdateTime.Length != 0) {
        UpdateTime = other.UpdateTime;
      }
      if (other.UpdateMillisec != 0) {
        UpdateMillisec = other.UpdateMillisec;
      }
      if (other.ActionDay.Length != 0) {
        ActionDay = other.ActionDay;
      }
      if (other.ExchangeID.Length != 0) {
        ExchangeID = other.ExchangeID;
      }
      if (other.ExtInfo.Length != 0) {
        ExtInfo = other.ExtInfo;
      }
      if (other.InstrumentType.Length != 0) {
        InstrumentType = other.InstrumentType;
      }
      if (other.InstrumentStatus.Length != 0) {
        InstrumentStatus = other.InstrumentStatus;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // Loops until ReadTag returns 0. ReadString decodes each length-prefixed value as UTF-8, and
      // a repeated field keeps the last value read.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unmatched tags, including field numbers above 8 or a known number with an unexpected
            // wire type, are kept in _unknownFields.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          // Each case must match the tag WriteTo uses for the same field. Changing a field number
          // means updating the constant, this case, WriteTo and CalculateSize together.
          case 10: {
            InstrumentID = input.ReadString();
            break;
          }
          case 18: {
            UpdateTime = input.ReadString();
            break;
          }
          case 24: {
            UpdateMillisec = input.ReadInt32();
            break;
          }
          case 34: {
            ActionDay = input.ReadString();
            break;
          }
          case 42: {
            ExchangeID = input.ReadString();
            break;
          }
          case 50: {
            ExtInfo = input.ReadString();
            break;
          }
          case 58: {
            InstrumentType = input.ReadString();
            break;
          }
          case 66: {
            InstrumentStatus = input.ReadString();
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
