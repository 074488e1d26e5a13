/*
 * Three protobuf message types carry order-book quotes. FtdcMarketDataBestPriceField holds the
 * best bid and ask prices with their volumes. FtdcMarketDataBid23Field and
 * FtdcMarketDataAsk23Field hold the second and third bid levels and ask levels, using the same
 * four-field layout. Each type parses itself from a CodedInputStream by switching on wire tags,
 * writes itself back with the same tags, and reports its encoded size so callers can size buffers
 * before writing. Fields equal to zero are skipped when writing, sizing, hashing and merging, so
 * on the wire a zero and an absent field look the same, and tags a reader does not know are kept
 * and written back after the known fields.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Syvilor.Ftd.Fields {

  /// <summary>
  /// Best quote level: fields 1 and 3 are double prices, and fields 2 and 4 are int volumes.
  /// </summary>
  public sealed class FtdcMarketDataBestPriceField : pb::IMessage<FtdcMarketDataBestPriceField> {
    /// <summary>
    /// One static parser is shared by all callers, and its factory builds a fresh empty instance
    /// for every parse, so parsed messages never share field state.
    /// </summary>
    private static readonly pb::MessageParser<FtdcMarketDataBestPriceField> _parser = new pb::MessageParser<FtdcMarketDataBestPriceField>(() => new FtdcMarketDataBestPriceField());
    [global::System.Diagnostics.DebuggerNonUserCode]
    public static pb::MessageParser<FtdcMarketDataBestPriceField> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public static pbr::MessageDescriptor Descriptor {
      // Index 8 is this message's position in the reflection descriptor's message list; it has to
      // follow the order of messages in the schema, or reflection and JSON formatting will
      // describe the wrong type.
      get { return global::Com.Syvilor.Ftd.Fields.FieldsReflection.Descriptor.MessageTypes[8]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>
    /// Stays null until an unrecognised tag is read or merged in; the null checks in GetHashCode,
    /// WriteTo and CalculateSize depend on this.
    /// </summary>
    pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCode]
    public FtdcMarketDataBestPriceField() {
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public FtdcMarketDataBestPriceField(FtdcMarketDataBestPriceField other) : this() {
      bidPrice1_ = other.bidPrice1_;
      bidVolume1_ = other.bidVolume1_;
      askPrice1_ = other.askPrice1_;
      askVolume1_ = other.askVolume1_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public FtdcMarketDataBestPriceField Clone() {
      return new FtdcMarketDataBestPriceField(this);
    }

    /// <summary>Field number for the "BidPrice1" field.</summary>
    public const int BidPrice1FieldNumber = 1;
    /// <summary>
    /// The default 0 doubles as "not set": WriteTo and MergeFrom treat a zero price the same as a
    /// missing one.
    /// </summary>
    private double bidPrice1_;
    /// <summary>
    ///申买价一
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public double BidPrice1 {
      get { return bidPrice1_; }
      set {
        bidPrice1_ = value;
      }
    }

    /// <summary>Field number for the "BidVolume1" field.</summary>
    public const int BidVolume1FieldNumber = 2;
    private int bidVolume1_;
    /// <summary>
    ///申买量一
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public int BidVolume1 {
      get { return bidVolume1_; }
      set {
        bidVolume1_ = value;
      }
    }

    /// <summary>Field number for the "AskPrice1" field.</summary>
    public const int AskPrice1FieldNumber = 3;
    private double askPrice1_;
    /// <summary>
    ///申卖价一
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public double AskPrice1 {
      get { return askPrice1_; }
      set {
        askPrice1_ = value;
      }
    }

    /// <summary>Field number for the "AskVolume1" field.</summary>
    public const int AskVolume1FieldNumber = 4;
    private int askVolume1_;
    /// <summary>
    ///申卖量一
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public int AskVolume1 {
      get { return askVolume1_; }
      set {
        askVolume1_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override bool Equals(object other) {
      // The as cast gives null for any other runtime type, so comparing with a different message
      // type, even one with the same layout, returns false.
      return Equals(other as FtdcMarketDataBestPriceField);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public bool Equals(FtdcMarketDataBestPriceField other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Bitwise comparison makes NaN equal to a NaN with the same bit pattern and makes 0.0 differ
      // from -0.0, unlike the == operator.
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(BidPrice1, other.BidPrice1)) return false;
      if (BidVolume1 != other.BidVolume1) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(AskPrice1, other.AskPrice1)) return false;
      if (AskVolume1 != other.AskVolume1) return false;
      // The static object Equals treats two null unknown-field sets as equal, so messages that
      // never saw unknown tags compare by their four fields alone.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override int GetHashCode() {
      // Starts at 1 and XORs in only non-zero fields, so an all-zero message with no unknown
      // fields hashes to 1; XOR ignores field order, so swapping equal-typed values can collide,
      // and Equals settles such collisions.
      int hash = 1;
      if (BidPrice1 != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(BidPrice1);
      if (BidVolume1 != 0) hash ^= BidVolume1.GetHashCode();
      if (AskPrice1 != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(AskPrice1);
      if (AskVolume1 != 0) hash ^= AskVolume1.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public void WriteTo(pb::CodedOutputStream output) {
      // A negative zero compares equal to 0D, so -0.0 is not written and reads back as +0.0.
      if (BidPrice1 != 0D) {
        // Tag 9 is (field 1 << 3) | wire type 1, the 64-bit fixed type; WriteDouble then emits
        // exactly 8 bytes.
        output.WriteRawTag(9);
        output.WriteDouble(BidPrice1);
      }
      if (BidVolume1 != 0) {
        // Tag 16 is (2 << 3) | 0, the varint wire type used for int32.
        output.WriteRawTag(16);
        output.WriteInt32(BidVolume1);
      }
      if (AskPrice1 != 0D) {
        // Tag 25 is (3 << 3) | 1, again a fixed 8-byte double.
        output.WriteRawTag(25);
        output.WriteDouble(AskPrice1);
      }
      if (AskVolume1 != 0) {
        // Tag 32 is (4 << 3) | 0, a varint volume.
        output.WriteRawTag(32);
        output.WriteInt32(AskVolume1);
      }
      // Unknown fields are always written after the four known fields, whatever position they had
      // in the input bytes.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public int CalculateSize() {
      // The conditions here must match WriteTo one for one, or buffers sized from this value will
      // be wrong; for BidPrice1 5.0, BidVolume1 100 and the rest zero, the result is (1+8)+(1+1) =
      // 11 bytes.
      int size = 0;
      if (BidPrice1 != 0D) {
        // One tag byte plus the fixed 8-byte double, whatever the price value.
        size += 1 + 8;
      }
      if (BidVolume1 != 0) {
        // Varint length depends on the value: 100 takes 1 byte and 300 takes 2, while any negative
        // int32 is sign-extended to 10 bytes, so a volume of -1 costs 11 bytes in total.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(BidVolume1);
      }
      if (AskPrice1 != 0D) {
        size += 1 + 8;
      }
      if (AskVolume1 != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(AskVolume1);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public void MergeFrom(FtdcMarketDataBestPriceField other) {
      // Merging null does nothing and does not throw.
      if (other == null) {
        return;
      }
      // Only non-zero values overwrite, so merging can never reset a field to zero; to clear a
      // field, assign 0 through its property.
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
      // Unknown fields from both sides are combined, not replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or the current limit, so everything up to that
      // point is read as this one message.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unrecognised tags go into the unknown-field set instead of failing. This includes a
            // known field number arriving with another wire type, such as tag 8 for field 1 as a
            // varint.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 9: {
            // If a tag occurs more than once, each read overwrites the last, so the final
            // occurrence wins.
            BidPrice1 = input.ReadDouble();
            break;
          }
          case 16: {
            BidVolume1 = input.ReadInt32();
            break;
          }
          case 25: {
            AskPrice1 = input.ReadDouble();
            break;
          }
          case 32: {
            AskVolume1 = input.ReadInt32();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Second and third bid levels, with prices on tags 9 and 25 and volumes on tags 16 and 32, the
  /// same tags the best-price and Ask23 types use; bytes from any of the three parse into the
  /// others without error, so the message type has to be known from context.
  /// </summary>
  public sealed class FtdcMarketDataBid23Field : pb::IMessage<FtdcMarketDataBid23Field> {
    /// <summary>
    /// Static and shared like the best-price parser; each parse starts from a new empty instance.
    /// </summary>
    private static readonly pb::MessageParser<FtdcMarketDataBid23Field> _parser = new pb::MessageParser<FtdcMarketDataBid23Field>(() => new FtdcMarketDataBid23Field());
    [global::System.Diagnostics.DebuggerNonUserCode]
    public static pb::MessageParser<FtdcMarketDataBid23Field> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public static pbr::MessageDescriptor Descriptor {
      // Index 9 has to stay aligned with this message's position in the schema.
      get { return global::Com.Syvilor.Ftd.Fields.FieldsReflection.Descriptor.MessageTypes[9]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>
    /// Null until something unrecognised arrives; every method below checks it before use.
    /// </summary>
    pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCode]
    public FtdcMarketDataBid23Field() {
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public FtdcMarketDataBid23Field(FtdcMarketDataBid23Field other) : this() {
      bidPrice2_ = other.bidPrice2_;
      bidVolume2_ = other.bidVolume2_;
      bidPrice3_ = other.bidPrice3_;
      bidVolume3_ = other.bidVolume3_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public FtdcMarketDataBid23Field Clone() {
      return new FtdcMarketDataBid23Field(this);
    }

    /// <summary>Field number for the "BidPrice2" field.</summary>
    public const int BidPrice2FieldNumber = 1;
    /// <summary>
    /// As with every field here, 0 means both "zero" and "absent" on the wire.
    /// </summary>
    private double bidPrice2_;
    /// <summary>
    ///申买价二
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public double BidPrice2 {
      get { return bidPrice2_; }
      set {
        bidPrice2_ = value;
      }
    }

    /// <summary>Field number for the "BidVolume2" field.</summary>
    public const int BidVolume2FieldNumber = 2;
    private int bidVolume2_;
    /// <summary>
    ///申买量二
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public int BidVolume2 {
      get { return bidVolume2_; }
      set {
        bidVolume2_ = value;
      }
    }

    /// <summary>Field number for the "BidPrice3" field.</summary>
    public const int BidPrice3FieldNumber = 3;
    private double bidPrice3_;
    /// <summary>
    ///申买价三
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public double BidPrice3 {
      get { return bidPrice3_; }
      set {
        bidPrice3_ = value;
      }
    }

    /// <summary>Field number for the "BidVolume3" field.</summary>
    public const int BidVolume3FieldNumber = 4;
    private int bidVolume3_;
    /// <summary>
    ///申买量三
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public int BidVolume3 {
      get { return bidVolume3_; }
      set {
        bidVolume3_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override bool Equals(object other) {
      // A null argument or a different type gives false through the as cast.
      return Equals(other as FtdcMarketDataBid23Field);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public bool Equals(FtdcMarketDataBid23Field other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Prices compare by bit pattern, so -0.0 and 0.0 count as different even though both are
      // skipped on write.
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(BidPrice2, other.BidPrice2)) return false;
      if (BidVolume2 != other.BidVolume2) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(BidPrice3, other.BidPrice3)) return false;
      if (BidVolume3 != other.BidVolume3) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override int GetHashCode() {
      // Zero fields add nothing to the hash, which keeps it consistent with the write path that
      // also omits them.
      int hash = 1;
      if (BidPrice2 != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(BidPrice2);
      if (BidVolume2 != 0) hash ^= BidVolume2.GetHashCode();
      if (BidPrice3 != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(BidPrice3);
      if (BidVolume3 != 0) hash ^= BidVolume3.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public void WriteTo(pb::CodedOutputStream output) {
      // Skipped when zero; a level-two bid price of 0 is not sent at all.
      if (BidPrice2 != 0D) {
        // 9 marks field 1 as a fixed 64-bit value.
        output.WriteRawTag(9);
        output.WriteDouble(BidPrice2);
      }
      if (BidVolume2 != 0) {
        // 16 marks field 2 as a varint.
        output.WriteRawTag(16);
        output.WriteInt32(BidVolume2);
      }
      if (BidPrice3 != 0D) {
        // 25 marks field 3 as a fixed 64-bit value.
        output.WriteRawTag(25);
        output.WriteDouble(BidPrice3);
      }
      if (BidVolume3 != 0) {
        // 32 marks field 4 as a varint.
        output.WriteRawTag(32);
        output.WriteInt32(BidVolume3);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public int CalculateSize() {
      // For BidPrice3 2.5 and BidVolume3 300 alone: (1+8)+(1+2) = 12 bytes.
      int size = 0;
      if (BidPrice2 != 0D) {
        size += 1 + 8;
      }
      if (BidVolume2 != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(BidVolume2);
      }
      if (BidPrice3 != 0D) {
        size += 1 + 8;
      }
      if (BidVolume3 != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(BidVolume3);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public void MergeFrom(FtdcMarketDataBid23Field other) {
      // A null source leaves this instance unchanged.
      if (other == null) {
        return;
      }
      // Zero-valued levels in the source are ignored, so existing values survive the merge.
      if (other.BidPrice2 != 0D) {
        BidPrice2 = other.BidPrice2;
      }
      if (other.BidVolume2 != 0) {
        BidVolume2 = other.BidVolume2;
      }
      if (other.BidPrice3 != 0D) {
        BidPrice3 = other.BidPrice3;
      }
      if (other.BidVolume3 != 0) {
        BidVolume3 = other.BidVolume3;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // Keeps reading until ReadTag yields 0 at the end of the input or the current limit.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unknown tags are preserved so that writing this message again passes them through.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 9: {
            BidPrice2 = input.ReadDouble();
            break;
          }
          case 16: {
            BidVolume2 = input.ReadInt32();
            break;
          }
          case 25: {
            BidPrice3 = input.ReadDouble();
            break;
          }
          case 32: {
            BidVolume3 = input.ReadInt32();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Second and third ask levels, encoded exactly like the Bid23 type but with their own descriptor
  /// index and parser.
  /// </summary>
  public sealed class FtdcMarketDataAsk23Field : pb::IMessage<FtdcMarketDataAsk23Field> {
    /// <summary>
    /// Shared static parser; the factory gives each parse an independent instance.
    /// </summary>
    private static readonly pb::MessageParser<FtdcMarketDataAsk23Field> _parser = new pb::MessageParser<FtdcMarketDataAsk23Field>(() => new FtdcMarketDataAsk23Field());
    [global::System.Diagnostics.DebuggerNonUserCode]
    public static pb::MessageParser<FtdcMarketDataAsk23Field> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public static pbr::MessageDescriptor Descriptor {
      // Index 10 has to match this message's place in the schema.
      get { return global::Com.Syvilor.Ftd.Fields.FieldsReflection.Descriptor.MessageTypes[10]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>
    /// Null until unknown data is seen; the hash, write, size and merge paths check for that.
    /// </summary>
    pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCode]
    public FtdcMarketDataAsk23Field() {
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public FtdcMarketDataAsk23Field(FtdcMarketDataAsk23Field other) : this() {
      askPrice2_ = other.askPrice2_;
      askVolume2_ = other.askVolume2_;
      askPrice3_ = other.askPrice3_;
      askVolume3_ = other.askVolume3_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public FtdcMarketDataAsk23Field Clone() {
      return new FtdcMarketDataAsk23Field(this);
    }

    /// <summary>Field number for the "AskPrice2" field.</summary>
    public const int AskPrice2FieldNumber = 1;
    /// <summary>
    /// Zero is the default here and the value that is never serialised.
    /// </summary>
    private double askPrice2_;
    /// <summary>
    ///申卖价二
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public double AskPrice2 {
      get { return askPrice2_; }
      set {
        askPrice2_ = value;
      }
    }

    /// <summary>Field number for the "AskVolume2" field.</summary>
    public const int AskVolume2FieldNumber = 2;
    private int askVolume2_;
    /// <summary>
    ///申卖量二
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public int AskVolume2 {
      get { return askVolume2_; }
      set {
        askVolume2_ = value;
      }
    }

    /// <summary>Field number for the "AskPrice3" field.</summary>
    public const int AskPrice3FieldNumber = 3;
    private double askPrice3_;
    /// <summary>
    ///申卖价三
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public double AskPrice3 {
      get { return askPrice3_; }
      set {
        askPrice3_ = value;
      }
    }

    /// <summary>Field number for the "AskVolume3" field.</summary>
    public const int AskVolume3FieldNumber = 4;
    private int askVolume3_;
    /// <summary>
    ///申卖量三
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public int AskVolume3 {
      get { return askVolume3_; }
      set {
        askVolume3_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override bool Equals(object other) {
      // Returns false for null or any non-Ask23 object.
      return Equals(other as FtdcMarketDataAsk23Field);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public bool Equals(FtdcMarketDataAsk23Field other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Bitwise double comparison makes a NaN price equal to itself, so Equals stays reflexive.
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(AskPrice2, other.AskPrice2)) return false;
      if (AskVolume2 != other.AskVolume2) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(AskPrice3, other.AskPrice3)) return false;
      if (AskVolume3 != other.AskVolume3) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override int GetHashCode() {
      int hash = 1;
      // XOR of the non-zero fields, seeded with 1.
      if (AskPrice2 != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(AskPrice2);
      if (AskVolume2 != 0) hash ^= AskVolume2.GetHashCode();
      if (AskPrice3 != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(AskPrice3);
      if (AskVolume3 != 0) hash ^= AskVolume3.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public void WriteTo(pb::CodedOutputStream output) {
      // Zero values are omitted; -0.0 is omitted too because it equals 0D.
      if (AskPrice2 != 0D) {
        // Field 1 is written with wire type 1, which gives tag 9.
        output.WriteRawTag(9);
        output.WriteDouble(AskPrice2);
      }
      if (AskVolume2 != 0) {
        // Field 2 is written as a varint, which gives tag 16.
        output.WriteRawTag(16);
        output.WriteInt32(AskVolume2);
      }
      if (AskPrice3 != 0D) {
        // Field 3 is written with wire type 1, which gives tag 25.
        output.WriteRawTag(25);
        output.WriteDouble(AskPrice3);
      }
      if (AskVolume3 != 0) {
        // Field 4 is written as a varint, which gives tag 32.
        output.WriteRawTag(32);
        output.WriteInt32(AskVolume3);
      }
      // Unknown data goes last, after the known fields.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public int CalculateSize() {
      // This must mirror WriteTo's skip rules; a negative AskVolume3 alone gives 1 + 10 = 11
      // bytes.
      int size = 0;
      if (AskPrice2 != 0D) {
        size += 1 + 8;
      }
      if (AskVolume2 != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(AskVolume2);
      }
      if (AskPrice3 != 0D) {
        size += 1 + 8;
      }
      if (AskVolume3 != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(AskVolume3);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public void MergeFrom(FtdcMarketDataAsk23Field other) {
      // Merging from null is a no-op.
      if (other == null) {
        return;
      }
      // A zero in the source never replaces a value that is already set.
      if (other.AskPrice2 != 0D) {
        AskPrice2 = other.AskPrice2;
      }
      if (other.AskVolume2 != 0) {
        AskVolume2 = other.AskVolume2;
      }
      if (other.AskPrice3 != 0D) {
        AskPrice3 = other.AskPrice3;
      }
      if (other.AskVolume3 != 0) {
        AskVolume3 = other.AskVolume3;
      }
      // The result holds unknown fields from both instances.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // A tag of 0 ends the loop at the end of the input or the current limit.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Anything outside tags 9, 16, 25 and 32 is stored as unknown, not rejected.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 9: {
            // A repeated tag overwrites, so the last AskPrice2 in the input is the one kept.
            AskPrice2 = input.ReadDouble();
            break;
          }
          case 16: {
            AskVolume2 = input.ReadInt32();
            break;
          }
          case 25: {
            AskPrice3 = input.ReadDouble();
            break;
          }
          case 32: {
            AskVolume3 = input.ReadInt32();
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
