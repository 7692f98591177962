/*
 * Protocol Buffers message classes: a four-field record of two strings and two integers, three
 * responses that each hold one repeated list of nested messages, a request carrying one string,
 * and a response carrying one integer. Incoming bytes go through each class's static Parser, which
 * builds an empty instance and fills it with MergeFrom(CodedInputStream). That method matches each
 * wire tag to a field and keeps unrecognised tags in _unknownFields. On the way out, CalculateSize
 * predicts the length and WriteTo emits only non-default fields in field-number order, then the
 * kept unknown fields, so a round trip preserves data these classes do not name. Each Descriptor
 * reads a fixed position in RoutineReflection's message list, so those positions must follow the
 * schema's message order.
 */
using Grpc.Core;
using System;

/// <summary>
/// Flat record whose four fields use wire field numbers 1 to 4. Strings default to empty and ints
/// to zero, and those defaults are never serialized, so a default-valued field and a field that was
/// never sent read back the same.
/// </summary>
public sealed class RegInfo : Google.Protobuf.IMessage<RegInfo> {
    /// <summary>
    /// Shared parser whose factory supplies the blank RegInfo that parsing merges into, so every
    /// parsed instance starts from all defaults.
    /// </summary>
    private static readonly global::Google.Protobuf.MessageParser<RegInfo> _parser = new global::Google.Protobuf.MessageParser<RegInfo>(() => new RegInfo());
    /// <summary>
    /// Holds tags read from the wire that match no case in MergeFrom. It stays null until the first
    /// such tag, which is why GetHashCode, WriteTo and CalculateSize test it for null before use.
    /// </summary>
    private global::Google.Protobuf.UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static global::Google.Protobuf.MessageParser<RegInfo> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static global::Google.Protobuf.Reflection.MessageDescriptor Descriptor {
        // Index 2 picks this message's descriptor from the reflection class's list. It must equal
        // RegInfo's position among the schema's messages, or reflection and JSON formatting would
        // describe the wrong type.
        get { return global::RoutineReflection.Descriptor.MessageTypes[2]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    global::Google.Protobuf.Reflection.MessageDescriptor Google.Protobuf.IMessage.Descriptor {
        // Explicit interface member that lets generic protobuf code reach the static descriptor
        // through a plain IMessage reference.
        get { return Descriptor; }
    }

    // field 'name'
    public const int NameFieldNumber = 1;
    /// <summary>
    /// Starts as empty rather than null because GetHashCode, WriteTo, CalculateSize and MergeFrom
    /// read Name.Length directly.
    /// </summary>
    private string name_ = "";

    // field 'value'
    public const int ValueFieldNumber = 2;
    private string value_ = "";

    // field 'onOff'
    public const int OnOffFieldNumber = 3;
    /// <summary>
    /// Plain int32 with no range check; zero means unset and is skipped when writing.
    /// </summary>
    private int onOff_;

    // field 'isReco'
    public const int IsRecoFieldNumber = 4;
    private int isReco_;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public RegInfo() {
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public RegInfo(RegInfo other) : this() {
        // The strings and ints are copied directly, while the unknown-field set goes through
        // UnknownFieldSet.Clone instead of being shared by reference.
        name_ = other.name_;
        value_ = other.value_;
        onOff_ = other.onOff_;
        isReco_ = other.isReco_;
        _unknownFields = global::Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public RegInfo Clone() {
        // Goes through the copy constructor, so reassigning the clone's fields leaves this
        // instance unchanged.
        return new RegInfo(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string Name {
        get { return name_; }
        set {
        // CheckNotNull throws ArgumentNullException on null, which keeps name_ non-null for the
        // Length checks elsewhere. An empty string is allowed and means unset.
        name_ = global::Google.Protobuf.ProtoPreconditions.CheckNotNull(value, "value");
        }
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string Value {
        get { return value_; }
        set {
        // Same null guard as Name, for the same reason.
        value_ = global::Google.Protobuf.ProtoPreconditions.CheckNotNull(value, "value");
        }
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int OnOff {
        get { return onOff_; }
        set {
        onOff_ = value;
        }
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int IsReco {
        get { return isReco_; }
        set {
        isReco_ = value;
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
        // The as cast turns any non-RegInfo argument into null, which the typed overload treats as
        // unequal.
        return Equals(other as RegInfo);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(RegInfo other) {
        // Null is never equal, and the same reference returns true before any field is compared.
        if (other == null) {
            return false;
        }
        if (ReferenceEquals(other, this)) {
            return true;
        }
        // Fields are compared in number order with ordinal string equality, and the first mismatch
        // returns false. The static Equals on the unknown-field sets counts two nulls as equal.
        if (Name != other.Name) return false;
        if (Value != other.Value) return false;
        if (OnOff != other.OnOff) return false;
        if (IsReco != other.IsReco) return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
        // Starts at 1 and XORs in only non-default fields, so a message with all defaults and no
        // unknown fields hashes to 1. Because XOR cancels equal values, OnOff 3 with IsReco 3
        // gives 1 ^ 3 ^ 3 = 1, the same hash as both zero. Equal messages still always hash alike.
        int hash = 1;
        if (Name.Length != 0) {
            hash ^= Name.GetHashCode();
        }
        if (Value.Length != 0) {
            hash ^= Value.GetHashCode();
        }
        if (OnOff != 0) {
            hash ^= OnOff.GetHashCode();
        }
        if (IsReco != 0) {
            hash ^= IsReco.GetHashCode();
        }
        if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
        }
        return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
        // Renders the message as JSON text through its descriptor; the result is for logs and
        // debugging, not for the wire.
        return global::Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(global::Google.Protobuf.CodedOutputStream output) {
        // Each tag byte is the field number shifted left three bits plus the wire type: 10 is
        // field 1 length-delimited, 18 is field 2 length-delimited, 24 is field 3 varint and 32 is
        // field 4 varint. Empty strings and zeros are skipped, which is why they come back as
        // defaults.
        if (Name.Length != 0) {
            output.WriteRawTag((byte) 10);
            output.WriteString(Name);
        }
        if (Value.Length != 0) {
            output.WriteRawTag((byte) 18);
            output.WriteString(Value);
        }
        if (OnOff != 0) {
            output.WriteRawTag((byte) 24);
            output.WriteInt32(OnOff);
        }
        if (IsReco != 0) {
            output.WriteRawTag((byte) 32);
            output.WriteInt32(IsReco);
        }
        // Unknown fields go last, after the known ones, so tags that were not recognised during
        // parsing are written back out rather than dropped.
        if (_unknownFields != null) {
            _unknownFields.WriteTo(output);
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
        // Must mirror WriteTo exactly, adding the same fields under the same conditions, because
        // the length prefix written for a nested message comes from this value. Every known tag
        // here is below 128 and so fits in one varint byte, hence each 1 +.
        int size = 0;
        if (Name.Length != 0) {
            // ComputeStringSize counts the UTF-8 bytes plus their varint length prefix, so Name
            // "abc" costs 1 + (1 + 3) = 5 bytes.
            size += 1 + global::Google.Protobuf.CodedOutputStream.ComputeStringSize(Name);
        }
        if (Value.Length != 0) {
            size += 1 + global::Google.Protobuf.CodedOutputStream.ComputeStringSize(Value);
        }
        if (OnOff != 0) {
            // Int32 values are varints, so OnOff 1 costs 1 + 1 = 2 bytes. A negative value is
            // sign-extended to ten bytes, which gives 11.
            size += 1 + global::Google.Protobuf.CodedOutputStream.ComputeInt32Size(OnOff);
        }
        if (IsReco != 0) {
            size += 1 + global::Google.Protobuf.CodedOutputStream.ComputeInt32Size(IsReco);
        }
        if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(RegInfo other) {
        // A null source is a no-op. Scalars are copied only when the source holds a non-default
        // value, so a merge can overwrite a field but never reset it: merging Name "b" into "a"
        // gives "b", while merging "" leaves "a".
        if (other == null) {
            return;
        }
        if (other.Name.Length != 0) {
            Name = other.Name;
        }
        if (other.Value.Length != 0) {
            Value = other.Value;
        }
        if (other.OnOff != 0) {
            OnOff = other.OnOff;
        }
        if (other.IsReco != 0) {
            IsReco = other.IsReco;
        }
        // Unknown fields from both sides are combined rather than replaced.
        _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(global::Google.Protobuf.CodedInputStream input) {
        uint tag;
        // ReadTag returns 0 at the end of input, which ends the loop. Concatenated encodings
        // therefore parse as one message, and a later value of a scalar field replaces an earlier
        // one.
        while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
            default:
                // Any tag not listed below is stored whole in the unknown-field set instead of
                // failing. This includes a known field arriving with another wire type, such as
                // field 3 sent length-delimited as tag 26.
                _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                break;
            case 10: {
                // Assigning through the property keeps the null check, and a repeated tag 10
                // simply replaces the earlier name.
                Name = input.ReadString();
                break;
            }
            case 18: {
                Value = input.ReadString();
                break;
            }
            case 24: {
                // A varint that does not fit 32 bits is truncated by ReadInt32 to its low 32 bits.
                OnOff = input.ReadInt32();
                break;
            }
            case 32: {
                IsReco = input.ReadInt32();
                break;
            }
            }
        }
    }
}

// ReponseMsgs
public sealed class GetRunTaskResponse : Google.Protobuf.IMessage<GetRunTaskResponse> {
    /// <summary>
    /// Wraps one repeated list of TaskInfo messages under field 1. An empty list writes nothing, so
    /// an empty response serializes to zero bytes unless unknown fields were kept.
    /// </summary>
    private static readonly global::Google.Protobuf.MessageParser<GetRunTaskResponse> _parser = new global::Google.Protobuf.MessageParser<GetRunTaskResponse>(() => new GetRunTaskResponse());
    private global::Google.Protobuf.UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static global::Google.Protobuf.MessageParser<GetRunTaskResponse> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static global::Google.Protobuf.Reflection.MessageDescriptor Descriptor {
        // Position 3 in the reflection list; each class here reads the next index, so the order
        // must track the schema's message order.
        get { return global::RoutineReflection.Descriptor.MessageTypes[3]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    global::Google.Protobuf.Reflection.MessageDescriptor Google.Protobuf.IMessage.Descriptor {
        get { return Descriptor; }
    }

    // field 'tasks'
    public const int TasksFieldNumber = 1;
    /// <summary>
    /// Codec built for tag 10 (field 1, length-delimited) that pairs the wire tag with
    /// TaskInfo.Parser. WriteTo, CalculateSize and MergeFrom all use this one instance, so encoding
    /// and decoding agree.
    /// </summary>
    private static readonly global::Google.Protobuf.FieldCodec<TaskInfo> _repeated_tasks_codec
        = global::Google.Protobuf.FieldCodec.ForMessage(10, TaskInfo.Parser);
    /// <summary>
    /// Readonly and created up front, so Tasks is never null; callers change the list in place
    /// rather than replacing it.
    /// </summary>
    private readonly global::Google.Protobuf.Collections.RepeatedField<TaskInfo> tasks_ = new global::Google.Protobuf.Collections.RepeatedField<TaskInfo>();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public GetRunTaskResponse() {
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public GetRunTaskResponse(GetRunTaskResponse other) : this() {
        // Assigning a readonly field is allowed because this is a constructor. It swaps the fresh
        // empty list for a clone of the source's list, so adding or removing entries in one list
        // does not change the other.
        tasks_ = other.tasks_.Clone();
        _unknownFields = global::Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public GetRunTaskResponse Clone() {
        return new GetRunTaskResponse(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::Google.Protobuf.Collections.RepeatedField<TaskInfo> Tasks {
        // There is no setter: the list is exposed by reference and edited through it.
        get { return tasks_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
        return Equals(other as GetRunTaskResponse);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(GetRunTaskResponse other) {
        if (other == null) {
            return false;
        }
        if (ReferenceEquals(other, this)) {
            return true;
        }
        // RepeatedField equality compares element by element in order, so the same tasks in a
        // different order are unequal.
        if(!tasks_.Equals(other.tasks_)) return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
        int hash = 1;
        // The list's hash is always mixed in, even when the list is empty, unlike the
        // skip-on-default scalars in RegInfo.
        hash ^= tasks_.GetHashCode();
        if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
        }
        return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
        return global::Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(global::Google.Protobuf.CodedOutputStream output) {
        // Writes each element as tag 10, a length prefix and the nested bytes, in list order; an
        // empty list emits nothing.
        tasks_.WriteTo(output, _repeated_tasks_codec);
        if (_unknownFields != null) {
            _unknownFields.WriteTo(output);
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
        int size = 0;
        // Counts the tag, length prefix and body of every element, matching what WriteTo emits.
        size += tasks_.CalculateSize(_repeated_tasks_codec);
        if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(GetRunTaskResponse other) {
        if (other == null) {
            return;
        }
        // Repeated fields merge by appending: merging a response with two tasks into one with
        // three leaves five, and duplicates are not removed.
        tasks_.Add(other.tasks_);
        _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(global::Google.Protobuf.CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
            default:
                _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                break;
            case 10: {
                // Each tag-10 entry is parsed with the codec and appended, so tasks spread across
                // the stream accumulate in arrival order.
                tasks_.AddEntriesFrom(input, _repeated_tasks_codec);
                break;
            }
            }
        }
    }
}

public sealed class GetRunServicesResponse : Google.Protobuf.IMessage<GetRunServicesResponse> {
    /// <summary>
    /// Same shape as the task response, with ServiceInfo entries in place of TaskInfo. Copying,
    /// equality, hashing, merging and encoding work member for member as there.
    /// </summary>
    private static readonly global::Google.Protobuf.MessageParser<GetRunServicesResponse> _parser = new global::Google.Protobuf.MessageParser<GetRunServicesResponse>(() => new GetRunServicesResponse());
    private global::Google.Protobuf.UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static global::Google.Protobuf.MessageParser<GetRunServicesResponse> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static global::Google.Protobuf.Reflection.MessageDescriptor Descriptor {
        get { return global::RoutineReflection.Descriptor.MessageTypes[4]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    global::Google.Protobuf.Reflection.MessageDescriptor Google.Protobuf.IMessage.Descriptor {
        get { return Descriptor; }
    }

    // field 'services'
    public const int ServicesFieldNumber = 1;
    /// <summary>
    /// Tag 10 again because the list is field 1 here too; tags only need to be unique within one
    /// message type.
    /// </summary>
    private static readonly global::Google.Protobuf.FieldCodec<ServiceInfo> _repeated_services_codec
        = global::Google.Protobuf.FieldCodec.ForMessage(10, ServiceInfo.Parser);
    private readonly global::Google.Protobuf.Collections.RepeatedField<ServiceInfo> services_ = new global::Google.Protobuf.Collections.RepeatedField<ServiceInfo>();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public GetRunServicesResponse() {
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public GetRunServicesResponse(GetRunServicesResponse other) : this() {
        // The copy gets its own list, so later edits to either response's list stay separate.
        services_ = other.services_.Clone();
        _unknownFields = global::Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public GetRunServicesResponse Clone() {
        return new GetRunServicesResponse(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::Google.Protobuf.Collections.RepeatedField<ServiceInfo> Services {
        get { return services_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
        return Equals(other as GetRunServicesResponse);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(GetRunServicesResponse other) {
        if (other == null) {
            return false;
        }
        if (ReferenceEquals(other, this)) {
            return true;
        }
        // Order matters here as well: equal services in another order make the responses unequal.
        if(!services_.Equals(other.services_)) return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
        int hash = 1;
        hash ^= services_.GetHashCode();
        if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
        }
        return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
        return global::Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(global::Google.Protobuf.CodedOutputStream output) {
        // An empty services list contributes no bytes at all.
        services_.WriteTo(output, _repeated_services_codec);
        if (_unknownFields != null) {
            _unknownFields.WriteTo(output);
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
        int size = 0;
        size += services_.CalculateSize(_repeated_services_codec);
        if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(GetRunServicesResponse other) {
        if (other == null) {
            return;
        }
        // Appends the source's services after the existing ones; nothing is replaced.
        services_.Add(other.services_);
        _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(global::Google.Protobuf.CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
            default:
                _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                break;
            case 10: {
                // Each occurrence of tag 10 adds one ServiceInfo, so the list grows as the stream
                // is read.
                services_.AddEntriesFrom(input, _repeated_services_codec);
                break;
            }
            }
        }
    }
}

/// <summary>
/// Holds a repeated list of RegInfo records, so every tag-10 entry is decoded by RegInfo's own
/// MergeFrom on the nested bytes.
/// </summary>
public sealed class GetRunRegResponse : Google.Protobuf.IMessage<GetRunRegResponse> {
    private static readonly global::Google.Protobuf.MessageParser<GetRunRegResponse> _parser = new global::Google.Protobuf.MessageParser<GetRunRegResponse>(() => new GetRunRegResponse());
    private global::Google.Protobuf.UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static global::Google.Protobuf.MessageParser<GetRunRegResponse> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static global::Google.Protobuf.Reflection.MessageDescriptor Descriptor {
        get { return global::RoutineReflection.Descriptor.MessageTypes[5]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    global::Google.Protobuf.Reflection.MessageDescriptor Google.Protobuf.IMessage.Descriptor {
        get { return Descriptor; }
    }

    // field 'regs'
    public const int RegsFieldNumber = 1;
    /// <summary>
    /// Uses RegInfo.Parser, so every nested entry starts from a fresh blank RegInfo rather than
    /// merging into the previous entry.
    /// </summary>
    private static readonly global::Google.Protobuf.FieldCodec<RegInfo> _repeated_regs_codec
        = global::Google.Protobuf.FieldCodec.ForMessage(10, RegInfo.Parser);
    private readonly global::Google.Protobuf.Collections.RepeatedField<RegInfo> regs_ = new global::Google.Protobuf.Collections.RepeatedField<RegInfo>();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public GetRunRegResponse() {
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public GetRunRegResponse(GetRunRegResponse other) : this() {
        // The copy gets its own list, so later edits to either response's list stay separate.
        regs_ = other.regs_.Clone();
        _unknownFields = global::Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public GetRunRegResponse Clone() {
        return new GetRunRegResponse(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::Google.Protobuf.Collections.RepeatedField<RegInfo> Regs {
        get { return regs_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
        return Equals(other as GetRunRegResponse);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(GetRunRegResponse other) {
        if (other == null) {
            return false;
        }
        if (ReferenceEquals(other, this)) {
            return true;
        }
        // Element comparison calls RegInfo.Equals, so two lists match only when each pair agrees
        // on all four fields and on unknown fields.
        if(!regs_.Equals(other.regs_)) return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
        int hash = 1;
        hash ^= regs_.GetHashCode();
        if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
        }
        return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
        return global::Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(global::Google.Protobuf.CodedOutputStream output) {
        // Each RegInfo is written through its own WriteTo after a length prefix taken from its
        // CalculateSize, so those two methods must agree.
        regs_.WriteTo(output, _repeated_regs_codec);
        if (_unknownFields != null) {
            _unknownFields.WriteTo(output);
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
        int size = 0;
        // Sums, per record, one tag byte, the length prefix and that record's CalculateSize.
        size += regs_.CalculateSize(_repeated_regs_codec);
        if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(GetRunRegResponse other) {
        if (other == null) {
            return;
        }
        // Appends the source's records after the existing ones; records with the same Name are not
        // combined.
        regs_.Add(other.regs_);
        _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(global::Google.Protobuf.CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
            default:
                _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                break;
            case 10: {
                // Nested records are appended in the order they appear on the wire.
                regs_.AddEntriesFrom(input, _repeated_regs_codec);
                break;
            }
            }
        }
    }
}

// RequestMsgs
public sealed class RunStatusRequest : Google.Protobuf.IMessage<RunStatusRequest> {
    /// <summary>
    /// Request with a single string under field 1. An empty name and a name that was never sent are
    /// indistinguishable on the wire.
    /// </summary>
    private static readonly global::Google.Protobuf.MessageParser<RunStatusRequest> _parser = new global::Google.Protobuf.MessageParser<RunStatusRequest>(() => new RunStatusRequest());
    private global::Google.Protobuf.UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static global::Google.Protobuf.MessageParser<RunStatusRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static global::Google.Protobuf.Reflection.MessageDescriptor Descriptor {
        // Index 6 must match this message's position in the schema.
        get { return global::RoutineReflection.Descriptor.MessageTypes[6]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    global::Google.Protobuf.Reflection.MessageDescriptor Google.Protobuf.IMessage.Descriptor {
        get { return Descriptor; }
    }

    // field 'name'
    public const int NameFieldNumber = 1;
    /// <summary>
    /// The empty default keeps Name.Length usable without null checks.
    /// </summary>
    private string name_ = "";

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public RunStatusRequest() {
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public RunStatusRequest(RunStatusRequest other) : this() {
        name_ = other.name_;
        _unknownFields = global::Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public RunStatusRequest Clone() {
        return new RunStatusRequest(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string Name {
        get { return name_; }
        set {
        // Rejects null with ArgumentNullException; use an empty string to clear the name.
        name_ = global::Google.Protobuf.ProtoPreconditions.CheckNotNull(value, "value");
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
        return Equals(other as RunStatusRequest);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(RunStatusRequest other) {
        if (other == null) {
            return false;
        }
        if (ReferenceEquals(other, this)) {
            return true;
        }
        // Ordinal comparison, so names that differ only in case are unequal.
        if (Name != other.Name) return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
        int hash = 1;
        // An empty name adds nothing, so a blank request with no unknown fields hashes to 1.
        if (Name.Length != 0) {
            hash ^= Name.GetHashCode();
        }
        if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
        }
        return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
        return global::Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(global::Google.Protobuf.CodedOutputStream output) {
        // Tag 10 is field 1, length-delimited; an empty name writes nothing.
        if (Name.Length != 0) {
            output.WriteRawTag((byte) 10);
            output.WriteString(Name);
        }
        if (_unknownFields != null) {
            _unknownFields.WriteTo(output);
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
        int size = 0;
        if (Name.Length != 0) {
            // One tag byte, then the length prefix and the UTF-8 bytes: a 200-byte name needs a
            // two-byte length, for 1 + 2 + 200 = 203.
            size += 1 + global::Google.Protobuf.CodedOutputStream.ComputeStringSize(Name);
        }
        if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(RunStatusRequest other) {
        if (other == null) {
            return;
        }
        // Only a non-empty name overwrites, so merging a blank request leaves the current name.
        if (other.Name.Length != 0) {
            Name = other.Name;
        }
        _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(global::Google.Protobuf.CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
            default:
                _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                break;
            case 10: {
                // A repeated tag 10 replaces the earlier value, so the last name in the stream
                // wins.
                Name = input.ReadString();
                break;
            }
            }
        }
    }
}

// ResponseMsgs
public sealed class RunStatusResponse : Google.Protobuf.IMessage<RunStatusResponse> {
    /// <summary>
    /// Response holding one int32 under field 1, sent as a varint.
    /// </summary>
    private static readonly global::Google.Protobuf.MessageParser<RunStatusResponse> _parser = new global::Google.Protobuf.MessageParser<RunStatusResponse>(() => new RunStatusResponse());
    private global::Google.Protobuf.UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static global::Google.Protobuf.MessageParser<RunStatusResponse> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static global::Google.Protobuf.Reflection.MessageDescriptor Descriptor {
        // Index 7 must match this message's position in the schema.
        get { return global::RoutineReflection.Descriptor.MessageTypes[7]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    global::Google.Protobuf.Reflection.MessageDescriptor Google.Protobuf.IMessage.Descriptor {
        get { return Descriptor; }
    }

    // field 'onOff'
    public const int OnOffFieldNumber = 1;
    /// <summary>
    /// Zero is the default and is never written, so a response with OnOff 0 serializes to an empty
    /// body.
    /// </summary>
    private int onOff_;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public RunStatusResponse() {
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public RunStatusResponse(RunStatusResponse other) : this() {
        onOff_ = other.onOff_;
        _unknownFields = global::Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public RunStatusResponse Clone() {
        return new RunStatusResponse(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int OnOff {
        get { return onOff_; }
        set {
        onOff_ = value;
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
        return Equals(other as RunStatusResponse);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(RunStatusResponse other) {
        if (other == null) {
            return false;
        }
        if (ReferenceEquals(other, this)) {
            return true;
        }
        // Values are compared as plain integers, then the unknown fields are compared.
        if (OnOff != other.OnOff) return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
        int hash = 1;
        // A zero OnOff adds nothing, so a default response with no unknown fields hashes to 1.
        if (OnOff != 0) {
            hash ^= OnOff.GetHashCode();
        }
        if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
        }
        return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
        return global::Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(global::Google.Protobuf.CodedOutputStream output) {
        if (OnOff != 0) {
            // Tag 8 is field 1 with wire type 0 (varint), unlike the tag 10 used for the string
            // field 1 in the request.
            output.WriteRawTag((byte) 8);
            output.WriteInt32(OnOff);
        }
        if (_unknownFields != null) {
            _unknownFields.WriteTo(output);
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
        int size = 0;
        if (OnOff != 0) {
            // OnOff 1 gives 1 + 1 = 2 bytes, OnOff 300 needs a two-byte varint for 3 bytes, and
            // any negative value gives 1 + 10 = 11.
            size += 1 + global::Google.Protobuf.CodedOutputStream.ComputeInt32Size(OnOff);
        }
        if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(RunStatusResponse other) {
        if (other == null) {
            return;
        }
        // A zero source leaves the current value, so a merge cannot switch OnOff back to 0.
        if (other.OnOff != 0) {
            OnOff = other.OnOff;
        }
        _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(global::Google.Protobuf.CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
            default:
                // A field-1 value sent with another wire type, for example length-delimited as tag
                // 10, lands here as unknown rather than in OnOff.
                _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                break;
            case 8: {
                // A repeated tag 8 overwrites, so the last value in the stream is kept.
                OnOff = input.ReadInt32();
                break;
            }
            }
        }
    }
}
