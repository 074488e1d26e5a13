/*
 * Holds a flat record of 22 scalar fields (sixteen doubles, three 64-bit integers and three
 * strings) as a Protocol Buffers message and converts it to and from the binary wire format.
 * Values come in through the property setters, through MergeFrom of another message, or through
 * MergeFrom of a CodedInputStream that Parser drives. WriteTo and CalculateSize turn them back
 * into bytes and must agree byte for byte. A field holding its zero or empty default is left out
 * of the output, the hash and merges, so an unset field and a zero field can't be told apart. Tags
 * the class doesn't recognize are kept in _unknownFields and written back after the known fields.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Syvilor.Ftd.Fields {

    #region Messages
    public sealed class FtdcKDataField : pb::IMessage<FtdcKDataField> {
        /// <summary>
        /// The parser builds each message by calling this factory for a fresh empty instance and
        /// then filling it through MergeFrom(CodedInputStream), so parsing starts from all-default
        /// fields rather than from an existing object.
        /// </summary>
        private static readonly pb::MessageParser<FtdcKDataField> _parser = new pb::MessageParser<FtdcKDataField>(() => new FtdcKDataField());
        /// <summary>
        /// Holds wire fields whose tags this class doesn't recognize. It stays null until such a
        /// field is read or merged in, which is why WriteTo, CalculateSize and GetHashCode test it
        /// for null before use.
        /// </summary>
        private pb::UnknownFieldSet _unknownFields;

        /// <summary>
        /// One shared parser instance; Parser.ParseFrom builds a new message from bytes or a
        /// stream.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<FtdcKDataField> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor {
            // Finds the message by position: it is entry 21 of the file descriptor's message list.
            // The index must match this message's place in the schema, or reflection and ToString
            // would describe a different message.
            get { return global::Com.Syvilor.Ftd.Fields.FieldsReflection.Descriptor.MessageTypes[21]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
            get { return Descriptor; }
        }

        /// <summary>
        /// Leaves every field at its default (0 or empty string) and _unknownFields null.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public FtdcKDataField() {
        }

        /// <summary>
        /// Copies all 22 fields by assignment. The strings can be shared because .NET strings are
        /// immutable. The unknown-field set goes through UnknownFieldSet.Clone instead of having
        /// its reference copied.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public FtdcKDataField(FtdcKDataField other) : this() {
            lastPrice_ = other.lastPrice_;
            volume_ = other.volume_;
            volumechange_ = other.volumechange_;
            openInterest_ = other.openInterest_;
            updown_ = other.updown_;
            updateTime_ = other.updateTime_;
            updownper_ = other.updownper_;
            actionDay_ = other.actionDay_;
            preSettlementPrice_ = other.preSettlementPrice_;
            openPrice_ = other.openPrice_;
            highestPrice_ = other.highestPrice_;
            lowestPrice_ = other.lowestPrice_;
            upperlimitPrice_ = other.upperlimitPrice_;
            lowerlimitPrice_ = other.lowerlimitPrice_;
            preClosePrice_ = other.preClosePrice_;
            avgPrice_ = other.avgPrice_;
            tradingDay_ = other.tradingDay_;
            ma5_ = other.ma5_;
            ma10_ = other.ma10_;
            ma20_ = other.ma20_;
            ma60_ = other.ma60_;
            turnOver_ = other.turnOver_;
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public FtdcKDataField Clone() {
            return new FtdcKDataField(this);
        }

        /// <summary>Field number for the "lastPrice" field.</summary>
        public const int LastPriceFieldNumber = 1;
        /// <summary>
        /// Each backing field starts at its default (0 for numbers, empty string for text). Every
        /// serialization and merge method below treats exactly that state as "not set".
        /// </summary>
        private double lastPrice_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public double LastPrice {
            get { return lastPrice_; }
            set {
                lastPrice_ = value;
            }
        }

        /// <summary>Field number for the "volume" field.</summary>
        public const int VolumeFieldNumber = 2;
        /// <summary>
        /// Volume, Volumechange and OpenInterest are the only 64-bit integer fields. They go on the
        /// wire as plain varints (wire type 0), so a negative value still costs ten bytes.
        /// </summary>
        private long volume_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public long Volume {
            get { return volume_; }
            set {
                volume_ = value;
            }
        }

        /// <summary>Field number for the "volumechange" field.</summary>
        public const int VolumechangeFieldNumber = 3;
        private long volumechange_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public long Volumechange {
            get { return volumechange_; }
            set {
                volumechange_ = value;
            }
        }

        /// <summary>Field number for the "openInterest" field.</summary>
        public const int OpenInterestFieldNumber = 4;
        private long openInterest_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public long OpenInterest {
            get { return openInterest_; }
            set {
                openInterest_ = value;
            }
        }

        /// <summary>Field number for the "updown" field.</summary>
        public const int UpdownFieldNumber = 5;
        private double updown_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public double Updown {
            get { return updown_; }
            set {
                updown_ = value;
            }
        }

        /// <summary>Field number for the "updateTime" field.</summary>
        public const int UpdateTimeFieldNumber = 6;
        private string updateTime_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string UpdateTime {
            get { return updateTime_; }
            set {
                // CheckNotNull throws ArgumentNullException on null, which keeps the string
                // non-null. WriteTo, CalculateSize, GetHashCode and MergeFrom rely on this when
                // they read .Length without a guard. To clear the field, assign an empty string.
                updateTime_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        /// <summary>Field number for the "updownper" field.</summary>
        public const int UpdownperFieldNumber = 7;
        private double updownper_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public double Updownper {
            get { return updownper_; }
            set {
                updownper_ = value;
            }
        }

        /// <summary>Field number for the "actionDay" field.</summary>
        public const int ActionDayFieldNumber = 8;
        private string actionDay_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string ActionDay {
            get { return actionDay_; }
            set {
                // ActionDay and TradingDay follow the same non-null rule as UpdateTime.
                actionDay_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        /// <summary>Field number for the "PreSettlementPrice" field.</summary>
        public const int PreSettlementPriceFieldNumber = 9;
        private double preSettlementPrice_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public double PreSettlementPrice {
            get { return preSettlementPrice_; }
            set {
                preSettlementPrice_ = value;
            }
        }

        /// <summary>Field number for the "openPrice" field.</summary>
        public const int OpenPriceFieldNumber = 10;
        private double openPrice_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public double OpenPrice {
            get { return openPrice_; }
            set {
                openPrice_ = value;
            }
        }

        /// <summary>Field number for the "highestPrice" field.</summary>
        public const int HighestPriceFieldNumber = 11;
        private double highestPrice_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public double HighestPrice {
            get { return highestPrice_; }
            set {
                highestPrice_ = value;
            }
        }

        /// <summary>Field number for the "lowestPrice" field.</summary>
        public const int LowestPriceFieldNumber = 12;
        private double lowestPrice_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public double LowestPrice {
            get { return lowestPrice_; }
            set {
                lowestPrice_ = value;
            }
        }

        /// <summary>Field number for the "upperlimitPrice" field.</summary>
        public const int UpperlimitPriceFieldNumber = 13;
        private double upperlimitPrice_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public double UpperlimitPrice {
            get { return upperlimitPrice_; }
            set {
                upperlimitPrice_ = value;
            }
        }

        /// <summary>Field number for the "lowerlimitPrice" field.</summary>
        public const int LowerlimitPriceFieldNumber = 14;
        private double lowerlimitPrice_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public double LowerlimitPrice {
            get { return lowerlimitPrice_; }
            set {
                lowerlimitPrice_ = value;
            }
        }

        /// <summary>Field number for the "preClosePrice" field.</summary>
        public const int PreClosePriceFieldNumber = 15;
        private double preClosePrice_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public double PreClosePrice {
            get { return preClosePrice_; }
            set {
                preClosePrice_ = value;
            }
        }

        /// <summary>Field number for the "avgPrice" field.</summary>
        public const int AvgPriceFieldNumber = 16;
        private double avgPrice_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public double AvgPrice {
            get { return avgPrice_; }
            set {
                avgPrice_ = value;
            }
        }

        /// <summary>Field number for the "tradingDay" field.</summary>
        public const int TradingDayFieldNumber = 17;
        private string tradingDay_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string TradingDay {
            get { return tradingDay_; }
            set {
                tradingDay_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        /// <summary>Field number for the "ma5" field.</summary>
        public const int Ma5FieldNumber = 18;
        private double ma5_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public double Ma5 {
            get { return ma5_; }
            set {
                ma5_ = value;
            }
        }

        /// <summary>Field number for the "ma10" field.</summary>
        public const int Ma10FieldNumber = 19;
        private double ma10_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public double Ma10 {
            get { return ma10_; }
            set {
                ma10_ = value;
            }
        }

        /// <summary>Field number for the "ma20" field.</summary>
        public const int Ma20FieldNumber = 20;
        private double ma20_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public double Ma20 {
            get { return ma20_; }
            set {
                ma20_ = value;
            }
        }

        /// <summary>Field number for the "ma60" field.</summary>
        public const int Ma60FieldNumber = 21;
        private double ma60_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public double Ma60 {
            get { return ma60_; }
            set {
                ma60_ = value;
            }
        }

        /// <summary>Field number for the "turnOver" field.</summary>
        public const int TurnOverFieldNumber = 22;
        /// <summary>
        /// TurnOver is field 22, the highest number here. Fields 16 through 22 need two-byte tags,
        /// which is why their writes and sizes differ from fields 1 to 15.
        /// </summary>
        private double turnOver_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public double TurnOver {
            get { return turnOver_; }
            set {
                turnOver_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
            // The as-cast turns an object of any other type into null, and the typed overload
            // reports null as unequal.
            return Equals(other as FtdcKDataField);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(FtdcKDataField other) {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(other, this)) {
                return true;
            }
            // Doubles are compared by their raw bit patterns, not with ==. So two NaN values with
            // the same bits count as equal, while 0.0 and -0.0 count as different.
            if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(LastPrice, other.LastPrice)) return false;
            if (Volume != other.Volume) return false;
            if (Volumechange != other.Volumechange) return false;
            if (OpenInterest != other.OpenInterest) return false;
            if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Updown, other.Updown)) return false;
            // For strings, != in C# compares the characters ordinally, not the references.
            if (UpdateTime != other.UpdateTime) return false;
            if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Updownper, other.Updownper)) return false;
            if (ActionDay != other.ActionDay) return false;
            if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(PreSettlementPrice, other.PreSettlementPrice)) return false;
            if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(OpenPrice, other.OpenPrice)) return false;
            if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(HighestPrice, other.HighestPrice)) return false;
            if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(LowestPrice, other.LowestPrice)) return false;
            if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(UpperlimitPrice, other.UpperlimitPrice)) return false;
            if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(LowerlimitPrice, other.LowerlimitPrice)) return false;
            if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(PreClosePrice, other.PreClosePrice)) return false;
            if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(AvgPrice, other.AvgPrice)) return false;
            if (TradingDay != other.TradingDay) return false;
            if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Ma5, other.Ma5)) return false;
            if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Ma10, other.Ma10)) return false;
            if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Ma20, other.Ma20)) return false;
            if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Ma60, other.Ma60)) return false;
            if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(TurnOver, other.TurnOver)) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
            int hash = 1;
            if (LastPrice != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(LastPrice);
            if (Volume != 0L) hash ^= Volume.GetHashCode();
            if (Volumechange != 0L) hash ^= Volumechange.GetHashCode();
            if (OpenInterest != 0L) hash ^= OpenInterest.GetHashCode();
            if (Updown != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Updown);
            if (UpdateTime.Length != 0) hash ^= UpdateTime.GetHashCode();
            if (Updownper != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Updownper);
            if (ActionDay.Length != 0) hash ^= ActionDay.GetHashCode();
            if (PreSettlementPrice != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(PreSettlementPrice);
            if (OpenPrice != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(OpenPrice);
            if (HighestPrice != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(HighestPrice);
            if (LowestPrice != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(LowestPrice);
            if (UpperlimitPrice != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(UpperlimitPrice);
            if (LowerlimitPrice != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(LowerlimitPrice);
            if (PreClosePrice != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(PreClosePrice);
            if (AvgPrice != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(AvgPrice);
            if (TradingDay.Length != 0) hash ^= TradingDay.GetHashCode();
            if (Ma5 != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Ma5);
            if (Ma10 != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Ma10);
            if (Ma20 != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Ma20);
            if (Ma60 != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Ma60);
            if (TurnOver != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(TurnOver);
            // Unknown fields join the hash only when the set exists, which matches Equals treating
            // two null sets as equal.
            if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
            // Renders the message as JSON text for logs and debugging.
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output) {
            if (LastPrice != 0D) {
                // Each tag is the field number shifted left three bits, combined with the wire
                // type. Field 1 with wire type 1 (fixed 64-bit double) gives (1 << 3) | 1 = 9.
                // Integer fields use wire type 0, so field 2 gives 16. Strings use wire type 2, so
                // field 6 gives 50.
                output.WriteRawTag(9);
                output.WriteDouble(LastPrice);
            }
            if (Volume != 0L) {
                output.WriteRawTag(16);
                // WriteInt64 emits a varint, so small positive counts take few bytes.
                output.WriteInt64(Volume);
            }
            if (Volumechange != 0L) {
                output.WriteRawTag(24);
                output.WriteInt64(Volumechange);
            }
            if (OpenInterest != 0L) {
                output.WriteRawTag(32);
                output.WriteInt64(OpenInterest);
            }
            if (Updown != 0D) {
                output.WriteRawTag(41);
                output.WriteDouble(Updown);
            }
            if (UpdateTime.Length != 0) {
                output.WriteRawTag(50);
                // WriteString writes the UTF-8 byte length as a varint and then the bytes.
                output.WriteString(UpdateTime);
            }
            if (Updownper != 0D) {
                output.WriteRawTag(57);
                output.WriteDouble(Updownper);
            }
            if (ActionDay.Length != 0) {
                output.WriteRawTag(66);
                output.WriteString(ActionDay);
            }
            if (PreSettlementPrice != 0D) {
                output.WriteRawTag(73);
                output.WriteDouble(PreSettlementPrice);
            }
            if (OpenPrice != 0D) {
                output.WriteRawTag(81);
                output.WriteDouble(OpenPrice);
            }
            if (HighestPrice != 0D) {
                output.WriteRawTag(89);
                output.WriteDouble(HighestPrice);
            }
            if (LowestPrice != 0D) {
                output.WriteRawTag(97);
                output.WriteDouble(LowestPrice);
            }
            if (UpperlimitPrice != 0D) {
                output.WriteRawTag(105);
                output.WriteDouble(UpperlimitPrice);
            }
            if (LowerlimitPrice != 0D) {
                output.WriteRawTag(113);
                output.WriteDouble(LowerlimitPrice);
            }
            if (PreClosePrice != 0D) {
                output.WriteRawTag(121);
                output.WriteDouble(PreClosePrice);
            }
            if (AvgPrice != 0D) {
                // Field 16 gives (16 << 3) | 1 = 129, which is above 127, so the tag is itself a
                // two-byte varint. The first byte is the low seven bits (1) with the continuation
                // bit set, which is 129. The second byte is the remaining bit, 1. Tags 138, 145,
                // 153, 161, 169 and 177 below split the same way.
                output.WriteRawTag(129, 1);
                output.WriteDouble(AvgPrice);
            }
            if (TradingDay.Length != 0) {
                output.WriteRawTag(138, 1);
                output.WriteString(TradingDay);
            }
            if (Ma5 != 0D) {
                output.WriteRawTag(145, 1);
                output.WriteDouble(Ma5);
            }
            if (Ma10 != 0D) {
                output.WriteRawTag(153, 1);
                output.WriteDouble(Ma10);
            }
            if (Ma20 != 0D) {
                output.WriteRawTag(161, 1);
                output.WriteDouble(Ma20);
            }
            if (Ma60 != 0D) {
                output.WriteRawTag(169, 1);
                output.WriteDouble(Ma60);
            }
            if (TurnOver != 0D) {
                output.WriteRawTag(177, 1);
                output.WriteDouble(TurnOver);
            }
            // Unknown fields go last, after all known fields, exactly as they were read.
            if (_unknownFields != null) {
                _unknownFields.WriteTo(output);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
            int size = 0;
            if (LastPrice != 0D) {
                // A double always costs one tag byte plus eight fixed bytes, whatever its value.
                size += 1 + 8;
            }
            if (Volume != 0L) {
                // An Int64 field costs one tag byte plus its varint length. Volume = 300 needs
                // nine significant bits, which is two seven-bit groups, so this adds 1 + 2 = 3
                // bytes.
                size += 1 + pb::CodedOutputStream.ComputeInt64Size(Volume);
            }
            if (Volumechange != 0L) {
                size += 1 + pb::CodedOutputStream.ComputeInt64Size(Volumechange);
            }
            if (OpenInterest != 0L) {
                size += 1 + pb::CodedOutputStream.ComputeInt64Size(OpenInterest);
            }
            if (Updown != 0D) {
                size += 1 + 8;
            }
            if (UpdateTime.Length != 0) {
                // The string size includes the length prefix. An UpdateTime of eight ASCII
                // characters counts 1 length byte plus 8 data bytes (9), plus the tag byte, 10 in
                // all.
                size += 1 + pb::CodedOutputStream.ComputeStringSize(UpdateTime);
            }
            if (Updownper != 0D) {
                size += 1 + 8;
            }
            if (ActionDay.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(ActionDay);
            }
            if (PreSettlementPrice != 0D) {
                size += 1 + 8;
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
            if (UpperlimitPrice != 0D) {
                size += 1 + 8;
            }
            if (LowerlimitPrice != 0D) {
                size += 1 + 8;
            }
            if (PreClosePrice != 0D) {
                size += 1 + 8;
            }
            if (AvgPrice != 0D) {
                // Fields 16 to 22 add 2 instead of 1 because their tags take two bytes, as written
                // in WriteTo.
                size += 2 + 8;
            }
            if (TradingDay.Length != 0) {
                size += 2 + pb::CodedOutputStream.ComputeStringSize(TradingDay);
            }
            if (Ma5 != 0D) {
                size += 2 + 8;
            }
            if (Ma10 != 0D) {
                size += 2 + 8;
            }
            if (Ma20 != 0D) {
                size += 2 + 8;
            }
            if (Ma60 != 0D) {
                size += 2 + 8;
            }
            if (TurnOver != 0D) {
                size += 2 + 8;
            }
            if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(FtdcKDataField other) {
            // A null source leaves this message unchanged.
            if (other == null) {
                return;
            }
            if (other.LastPrice != 0D) {
                LastPrice = other.LastPrice;
            }
            if (other.Volume != 0L) {
                Volume = other.Volume;
            }
            if (other.Volumechange != 0L) {
                Volumechange = other.Volumechange;
            }
            if (other.OpenInterest != 0L) {
                OpenInterest = other.OpenInterest;
            }
            if (other.Updown != 0D) {
                Updown = other.Updown;
            }
            if (other.UpdateTime.Length != 0) {
                UpdateTime = other.UpdateTime;
            }
            if (other.Updownper != 0D) {
                Updownper = other.Updownper;
            }
            if (other.ActionDay.Length != 0) {
                ActionDay = other.ActionDay;
            }
            if (other.PreSettlementPrice != 0D) {
                PreSettlementPrice = other.PreSettlementPrice;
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
            if (other.UpperlimitPrice != 0D) {
                UpperlimitPrice = other.UpperlimitPrice;
            }
            if (other.LowerlimitPrice != 0D) {
                LowerlimitPrice = other.LowerlimitPrice;
            }
            if (other.PreClosePrice != 0D) {
                PreClosePrice = other.PreClosePrice;
            }
            if (other.AvgPrice != 0D) {
                AvgPrice = other.AvgPrice;
            }
            if (other.TradingDay.Length != 0) {
                TradingDay = other.TradingDay;
            }
            if (other.Ma5 != 0D) {
                Ma5 = other.Ma5;
            }
            if (other.Ma10 != 0D) {
                Ma10 = other.Ma10;
            }
            if (other.Ma20 != 0D) {
                Ma20 = other.Ma20;
            }
            if (other.Ma60 != 0D) {
                Ma60 = other.Ma60;
            }
            if (other.TurnOver != 0D) {
                TurnOver = other.TurnOver;
            }
            // UnknownFieldSet.MergeFrom returns the combined set, so the result has to be assigned
            // back to _unknownFields.
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(pb::CodedInputStream input) {
            uint tag;
            while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
                default:
                  // Any tag not listed below lands here, including a known field number sent with
                  // an unexpected wire type such as field 1 as a varint (tag 8). It is read off
                  // the stream and kept in _unknownFields so WriteTo can pass it through.
                  _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                  break;
                case 9: {
                  LastPrice = input.ReadDouble();
                  break;
                }
                case 16: {
                  Volume = input.ReadInt64();
                  break;
                }
                case 24: {
                  Volumechange = input.ReadInt64();
                  break;
                }
                case 32: {
                  OpenInterest = input.ReadInt64();
                  break;
                }
                case 41: {
                  Updown = input.ReadDouble();
                  break;
                }
                case 50: {
                  // ReadString decodes the length-prefixed UTF-8 bytes, and assigning through the
                  // property keeps the non-null rule.
                  UpdateTime = input.ReadString();
                  break;
                }
                case 57: {
                  Updownper = input.ReadDouble();
                  break;
                }
                case 66: {
                  ActionDay = input.ReadString();
                  break;
                }
                case 73: {
                  PreSettlementPrice = input.ReadDouble();
                  break;
                }
                case 81: {
                  OpenPrice = input.ReadDouble();
                  break;
                }
                case 89: {
                  HighestPrice = input.ReadDouble();
                  break;
                }
                case 97: {
                  LowestPrice = input.ReadDouble();
                  break;
                }
                case 105: {
                  UpperlimitPrice = input.ReadDouble();
                  break;
                }
                case 113: {
                  LowerlimitPrice = input.ReadDouble();
                  break;
                }
                case 121: {
                  PreClosePrice = input.ReadDouble();
                  break;
                }
                // The two-byte tags written in WriteTo arrive here already decoded into one
                // number, so field 16 is matched as 129, not as the byte pair 129, 1.
                case 129: {
                  AvgPrice = input.ReadDouble();
                  break;
                }
                case 138: {
                  TradingDay = input.ReadString();
                  break;
                }
                case 145: {
                  Ma5 = input.ReadDouble();
                  break;
                }
                case 153: {
                  Ma10 = input.ReadDouble();
                  break;
                }
                case 161: {
                  Ma20 = input.ReadDouble();
                  break;
                }
                case 169: {
                  Ma60 = input.ReadDouble();
                  break;
                }
                case 177: {
                  // TurnOver's tag 177 is (22 << 3) | 1, the last known field. A stream ending
                  // here leaves the loop on the next ReadTag returning 0.
                  TurnOver = input.ReadDouble();
                  break;
                }
              }
            }
        }

    }

    #endregion

}

#endregion Designer generated code
