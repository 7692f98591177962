#pragma warning disable 0414, 1591
#region Designer generated code

using grpc = global::Grpc.Core;

/// <summary>
/// All state here is static and read-only and is built once, when the class is first used. The
/// nested client and base class read the private descriptors directly, which C# allows because
/// nested types can see their enclosing type's private members.
/// </summary>
public static class PCTalmera
{
  /// <summary>
  /// The service name and each method name together form the wire path "/PCTalmera/&lt;Method&gt;".
  /// Client and server must use the same strings, so renaming any of them breaks calls between
  /// builds that differ.
  /// </summary>
  static readonly string __ServiceName = "PCTalmera";

  /// <summary>
  /// Encodes a Request with ToByteArray and decodes the received bytes with
  /// Request.Parser.ParseFrom. This one instance serves all thirteen methods whose input is
  /// Request. Bytes that do not parse make ParseFrom throw, so the call fails rather than passing
  /// on a partial message.
  /// </summary>
  static readonly grpc::Marshaller<global::Request> __Marshaller_Request = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Request.Parser.ParseFrom);
  /// <summary>
  /// Reply is the response type of thirteen of the eighteen methods, so any change to how it is
  /// encoded affects most calls at once.
  /// </summary>
  static readonly grpc::Marshaller<global::Reply> __Marshaller_Reply = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Reply.Parser.ParseFrom);
  /// <summary>
  /// Used only as the element type of the SubBleScanResultById stream, where it runs once for each
  /// message the server writes.
  /// </summary>
  static readonly grpc::Marshaller<global::PhoneList> __Marshaller_PhoneList = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::PhoneList.Parser.ParseFrom);
  /// <summary>
  /// Used only by BleConnectPhone, the single method whose request is a ConnectRequest.
  /// </summary>
  static readonly grpc::Marshaller<global::ConnectRequest> __Marshaller_ConnectRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::ConnectRequest.Parser.ParseFrom);
  /// <summary>
  /// Decodes the reply of GetConnectedDeviceInfo, its only user.
  /// </summary>
  static readonly grpc::Marshaller<global::CurrentPhone> __Marshaller_CurrentPhone = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::CurrentPhone.Parser.ParseFrom);
  /// <summary>
  /// Decodes the reply of GetQRCodeInfo, its only user.
  /// </summary>
  static readonly grpc::Marshaller<global::QRCodeInfo> __Marshaller_QRCodeInfo = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::QRCodeInfo.Parser.ParseFrom);
  /// <summary>
  /// Encodes the request of SetShareNetworkState, its only user.
  /// </summary>
  static readonly grpc::Marshaller<global::NetworkShareStateRequest> __Marshaller_NetworkShareStateRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::NetworkShareStateRequest.Parser.ParseFrom);
  /// <summary>
  /// Encodes the request of PhoneConnectAnswers, its only user.
  /// </summary>
  static readonly grpc::Marshaller<global::PhoneConnectRequest> __Marshaller_PhoneConnectRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::PhoneConnectRequest.Parser.ParseFrom);
  /// <summary>
  /// Adapter is the request type of two methods, GetAdapterState and OpenAdapter, and both share
  /// this instance.
  /// </summary>
  static readonly grpc::Marshaller<global::Adapter> __Marshaller_Adapter = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Adapter.Parser.ParseFrom);
  /// <summary>
  /// AdapterState is both the unary reply of GetAdapterState and the element type of the
  /// SubAdapterStateChangeById stream, so one message shape covers a single read and a stream of
  /// changes.
  /// </summary>
  static readonly grpc::Marshaller<global::AdapterState> __Marshaller_AdapterState = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::AdapterState.Parser.ParseFrom);

  /// <summary>
  /// Unary descriptor: one Request in, one Reply out. The client invokes the name and marshaller
  /// pair fixed here, and BindService registers the same pair, so the two ends agree only while
  /// both use the same name and message types.
  /// </summary>
  static readonly grpc::Method<global::Request, global::Reply> __Method_StartBleScan = new grpc::Method<global::Request, global::Reply>(
      grpc::MethodType.Unary,
      __ServiceName,
      "StartBleScan",
      __Marshaller_Request,
      __Marshaller_Reply);

  /// <summary>
  /// Has the same types as StartBleScan, so the method name string is the only thing that routes a
  /// call here rather than there, and the two names must stay distinct.
  /// </summary>
  static readonly grpc::Method<global::Request, global::Reply> __Method_StopBleScan = new grpc::Method<global::Request, global::Reply>(
      grpc::MethodType.Unary,
      __ServiceName,
      "StopBleScan",
      __Marshaller_Request,
      __Marshaller_Reply);

  /// <summary>
  /// ServerStreaming shape: the client sends one Request and then receives zero or more PhoneList
  /// messages until the server's handler task finishes or the call is cancelled.
  /// </summary>
  static readonly grpc::Method<global::Request, global::PhoneList> __Method_SubBleScanResultById = new grpc::Method<global::Request, global::PhoneList>(
      grpc::MethodType.ServerStreaming,
      __ServiceName,
      "SubBleScanResultById",
      __Marshaller_Request,
      __Marshaller_PhoneList);

  /// <summary>
  /// A plain unary call. This file links it to the SubBleScanResultById stream only by name, so
  /// matching an unsubscribe to a live stream is up to the server implementation.
  /// </summary>
  static readonly grpc::Method<global::Request, global::Reply> __Method_UnSubBleScanResultById = new grpc::Method<global::Request, global::Reply>(
      grpc::MethodType.Unary,
      __ServiceName,
      "UnSubBleScanResultById",
      __Marshaller_Request,
      __Marshaller_Reply);

  /// <summary>
  /// The only descriptor that takes ConnectRequest; its reply is the shared Reply type.
  /// </summary>
  static readonly grpc::Method<global::ConnectRequest, global::Reply> __Method_BleConnectPhone = new grpc::Method<global::ConnectRequest, global::Reply>(
      grpc::MethodType.Unary,
      __ServiceName,
      "BleConnectPhone",
      __Marshaller_ConnectRequest,
      __Marshaller_Reply);

  /// <summary>
  /// Unary Request to Reply, like most methods here.
  /// </summary>
  static readonly grpc::Method<global::Request, global::Reply> __Method_TearDown = new grpc::Method<global::Request, global::Reply>(
      grpc::MethodType.Unary,
      __ServiceName,
      "TearDown",
      __Marshaller_Request,
      __Marshaller_Reply);

  /// <summary>
  /// Returns CurrentPhone rather than Reply, so its answer is decoded by the CurrentPhone
  /// marshaller.
  /// </summary>
  static readonly grpc::Method<global::Request, global::CurrentPhone> __Method_GetConnectedDeviceInfo = new grpc::Method<global::Request, global::CurrentPhone>(
      grpc::MethodType.Unary,
      __ServiceName,
      "GetConnectedDeviceInfo",
      __Marshaller_Request,
      __Marshaller_CurrentPhone);

  /// <summary>
  /// Returns QRCodeInfo, decoded by that type's own marshaller.
  /// </summary>
  static readonly grpc::Method<global::Request, global::QRCodeInfo> __Method_GetQRCodeInfo = new grpc::Method<global::Request, global::QRCodeInfo>(
      grpc::MethodType.Unary,
      __ServiceName,
      "GetQRCodeInfo",
      __Marshaller_Request,
      __Marshaller_QRCodeInfo);

  /// <summary>
  /// Wire names are compared exactly, including case, so this method's spelling with Qr and
  /// GetQRCodeInfo's spelling with QR must each be kept as written on both ends.
  /// </summary>
  static readonly grpc::Method<global::Request, global::Reply> __Method_DisposeQrCode = new grpc::Method<global::Request, global::Reply>(
      grpc::MethodType.Unary,
      __ServiceName,
      "DisposeQrCode",
      __Marshaller_Request,
      __Marshaller_Reply);

  /// <summary>
  /// Unary Request to Reply. The client issues it only when its caller calls KeepAlive or
  /// KeepAliveAsync.
  /// </summary>
  static readonly grpc::Method<global::Request, global::Reply> __Method_KeepAlive = new grpc::Method<global::Request, global::Reply>(
      grpc::MethodType.Unary,
      __ServiceName,
      "KeepAlive",
      __Marshaller_Request,
      __Marshaller_Reply);

  /// <summary>
  /// Unary Request to Reply. It is paired by name with StopCast below, but the descriptors carry no
  /// state that links the two.
  /// </summary>
  static readonly grpc::Method<global::Request, global::Reply> __Method_StartCast = new grpc::Method<global::Request, global::Reply>(
      grpc::MethodType.Unary,
      __ServiceName,
      "StartCast",
      __Marshaller_Request,
      __Marshaller_Reply);

  /// <summary>
  /// Uses the same types and marshallers as StartCast.
  /// </summary>
  static readonly grpc::Method<global::Request, global::Reply> __Method_StopCast = new grpc::Method<global::Request, global::Reply>(
      grpc::MethodType.Unary,
      __ServiceName,
      "StopCast",
      __Marshaller_Request,
      __Marshaller_Reply);

  /// <summary>
  /// The only method whose request is a NetworkShareStateRequest.
  /// </summary>
  static readonly grpc::Method<global::NetworkShareStateRequest, global::Reply> __Method_SetShareNetworkState = new grpc::Method<global::NetworkShareStateRequest, global::Reply>(
      grpc::MethodType.Unary,
      __ServiceName,
      "SetShareNetworkState",
      __Marshaller_NetworkShareStateRequest,
      __Marshaller_Reply);

  /// <summary>
  /// The only method whose request is a PhoneConnectRequest.
  /// </summary>
  static readonly grpc::Method<global::PhoneConnectRequest, global::Reply> __Method_PhoneConnectAnswers = new grpc::Method<global::PhoneConnectRequest, global::Reply>(
      grpc::MethodType.Unary,
      __ServiceName,
      "PhoneConnectAnswers",
      __Marshaller_PhoneConnectRequest,
      __Marshaller_Reply);

  /// <summary>
  /// Takes an Adapter and answers with a single AdapterState.
  /// </summary>
  static readonly grpc::Method<global::Adapter, global::AdapterState> __Method_GetAdapterState = new grpc::Method<global::Adapter, global::AdapterState>(
      grpc::MethodType.Unary,
      __ServiceName,
      "GetAdapterState",
      __Marshaller_Adapter,
      __Marshaller_AdapterState);

  /// <summary>
  /// The second streaming descriptor: one Request in, then a sequence of AdapterState messages,
  /// each decoded by the same marshaller that GetAdapterState uses.
  /// </summary>
  static readonly grpc::Method<global::Request, global::AdapterState> __Method_SubAdapterStateChangeById = new grpc::Method<global::Request, global::AdapterState>(
      grpc::MethodType.ServerStreaming,
      __ServiceName,
      "SubAdapterStateChangeById",
      __Marshaller_Request,
      __Marshaller_AdapterState);

  /// <summary>
  /// Unary call that names the SubAdapterStateChangeById stream. As with UnSubBleScanResultById,
  /// tying the two together is left to the server handler.
  /// </summary>
  static readonly grpc::Method<global::Request, global::Reply> __Method_UnSubAdapterStateChangeById = new grpc::Method<global::Request, global::Reply>(
      grpc::MethodType.Unary,
      __ServiceName,
      "UnSubAdapterStateChangeById",
      __Marshaller_Request,
      __Marshaller_Reply);

  /// <summary>
  /// The last descriptor, and the last one registered by both BindService overloads. It takes the
  /// same Adapter request as GetAdapterState but replies with Reply.
  /// </summary>
  static readonly grpc::Method<global::Adapter, global::Reply> __Method_OpenAdapter = new grpc::Method<global::Adapter, global::Reply>(
      grpc::MethodType.Unary,
      __ServiceName,
      "OpenAdapter",
      __Marshaller_Adapter,
      __Marshaller_Reply);

  /// <summary>Service descriptor</summary>
  public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
  {
    // Services[0] only holds while PCTalmera is the first service declared in the proto file behind
    // RoutineReflection; declaring another service ahead of it would make this return the wrong
    // descriptor.
    get { return global::RoutineReflection.Descriptor.Services[0]; }
  }

  /// <summary>Base class for server-side implementations of PCTalmera</summary>
  [grpc::BindServiceMethod(typeof(PCTalmera), "BindService")]
  public abstract class PCTalmeraBase
  {
    /// <summary>
    /// Every handler in this class is virtual and fails by default. A server built on PCTalmeraBase
    /// therefore serves only the methods it overrides and answers the rest with Unimplemented.
    /// </summary>
    public virtual global::System.Threading.Tasks.Task<global::Reply> StartBleScan(global::Request request, grpc::ServerCallContext context)
    {
      // Throwing RpcException makes the server end the call with StatusCode.Unimplemented and no
      // detail text. The throw happens before any Task exists, so code that calls the handler
      // directly sees it at the call itself, not on await.
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Override to serve StopBleScan; if it is not overridden, it fails in the same way as
    /// StartBleScan.
    /// </summary>
    public virtual global::System.Threading.Tasks.Task<global::Reply> StopBleScan(global::Request request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// A streaming handler sends each PhoneList by awaiting responseStream.WriteAsync, one write at
    /// a time, because the writer does not accept overlapping writes. The stream ends when the
    /// returned Task completes.
    /// </summary>
    public virtual global::System.Threading.Tasks.Task SubBleScanResultById(global::Request request, grpc::IServerStreamWriter<global::PhoneList> responseStream, grpc::ServerCallContext context)
    {
      // Because this throws before any write, a client reading the stream receives no messages and
      // then the Unimplemented status.
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Override to serve UnSubBleScanResultById; the request arrives as a separate call from the
    /// stream it refers to.
    /// </summary>
    public virtual global::System.Threading.Tasks.Task<global::Reply> UnSubBleScanResultById(global::Request request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Receives the ConnectRequest decoded by its marshaller and must complete with a Reply.
    /// </summary>
    public virtual global::System.Threading.Tasks.Task<global::Reply> BleConnectPhone(global::ConnectRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Override to serve TearDown; it uses the same Request and Reply types as most handlers.
    /// </summary>
    public virtual global::System.Threading.Tasks.Task<global::Reply> TearDown(global::Request request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Must complete with a non-null CurrentPhone. A null result fails once ToByteArray runs on it
    /// during encoding, and the client then gets an error status instead of a reply.
    /// </summary>
    public virtual global::System.Threading.Tasks.Task<global::CurrentPhone> GetConnectedDeviceInfo(global::Request request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Override to produce the QRCodeInfo reply for GetQRCodeInfo.
    /// </summary>
    public virtual global::System.Threading.Tasks.Task<global::QRCodeInfo> GetQRCodeInfo(global::Request request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Override to serve DisposeQrCode; its spelling must match the descriptor name exactly.
    /// </summary>
    public virtual global::System.Threading.Tasks.Task<global::Reply> DisposeQrCode(global::Request request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Override to serve KeepAlive; until it is overridden, every KeepAlive from a client fails
    /// with Unimplemented.
    /// </summary>
    public virtual global::System.Threading.Tasks.Task<global::Reply> KeepAlive(global::Request request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Override to serve StartCast.
    /// </summary>
    public virtual global::System.Threading.Tasks.Task<global::Reply> StartCast(global::Request request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Override to serve StopCast; this file shares no state between it and StartCast.
    /// </summary>
    public virtual global::System.Threading.Tasks.Task<global::Reply> StopCast(global::Request request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Receives a decoded NetworkShareStateRequest.
    /// </summary>
    public virtual global::System.Threading.Tasks.Task<global::Reply> SetShareNetworkState(global::NetworkShareStateRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Receives a decoded PhoneConnectRequest.
    /// </summary>
    public virtual global::System.Threading.Tasks.Task<global::Reply> PhoneConnectAnswers(global::PhoneConnectRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Answers an Adapter request with one AdapterState.
    /// </summary>
    public virtual global::System.Threading.Tasks.Task<global::AdapterState> GetAdapterState(global::Adapter request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Streams AdapterState messages through responseStream. The context's CancellationToken is
    /// cancelled when the client ends the call, which gives a long-running loop here its exit.
    /// </summary>
    public virtual global::System.Threading.Tasks.Task SubAdapterStateChangeById(global::Request request, grpc::IServerStreamWriter<global::AdapterState> responseStream, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Override to serve UnSubAdapterStateChangeById.
    /// </summary>
    public virtual global::System.Threading.Tasks.Task<global::Reply> UnSubAdapterStateChangeById(global::Request request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Receives an Adapter, the same request type as GetAdapterState, but must reply with Reply.
    /// </summary>
    public virtual global::System.Threading.Tasks.Task<global::Reply> OpenAdapter(global::Adapter request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

  }

  /// <summary>Client for PCTalmera</summary>
  public class PCTalmeraClient : grpc::ClientBase<PCTalmeraClient>
  {
    /// <summary>Creates a new client for PCTalmera</summary>
    /// <param name="channel">The channel to use to make remote calls.</param>
    public PCTalmeraClient(grpc::ChannelBase channel) : base(channel)
    {
    }
    /// <summary>Creates a new client for PCTalmera that uses a custom <c>CallInvoker</c>.</summary>
    /// <param name="callInvoker">The callInvoker to use to make remote calls.</param>
    public PCTalmeraClient(grpc::CallInvoker callInvoker) : base(callInvoker)
    {
    }
    /// <summary>Protected parameterless constructor to allow creation of test doubles.</summary>
    protected PCTalmeraClient() : base()
    {
    }
    /// <summary>Protected constructor to allow creation of configured clients.</summary>
    /// <param name="configuration">The client configuration.</param>
    protected PCTalmeraClient(ClientBaseConfiguration configuration) : base(configuration)
    {
    }

    /// <summary>
    /// Blocking overload. It folds the headers, deadline and cancellation token into a CallOptions
    /// and forwards to the CallOptions overload, so each method has a single invocation point.
    /// </summary>
    public virtual global::Reply StartBleScan(global::Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return StartBleScan(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Reply StartBleScan(global::Request request, grpc::CallOptions options)
    {
      // BlockingUnaryCall waits on the calling thread for the decoded Reply and throws
      // RpcException on any non-OK status, including Unimplemented. The null argument is the host,
      // which leaves the channel's own target in effect.
      return CallInvoker.BlockingUnaryCall(__Method_StartBleScan, null, options, request);
    }
    /// <summary>
    /// Async overload; it folds its arguments into CallOptions in the same way as the blocking one.
    /// </summary>
    public virtual grpc::AsyncUnaryCall<global::Reply> StartBleScanAsync(global::Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return StartBleScanAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Reply> StartBleScanAsync(global::Request request, grpc::CallOptions options)
    {
      // Returns at once with an AsyncUnaryCall. Its ResponseAsync yields the Reply or faults with
      // RpcException, and disposing the call before it completes cancels it.
      return CallInvoker.AsyncUnaryCall(__Method_StartBleScan, null, options, request);
    }
    /// <summary>
    /// Follows the same four-overload pattern as StartBleScan, over the StopBleScan descriptor.
    /// </summary>
    public virtual global::Reply StopBleScan(global::Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return StopBleScan(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Reply StopBleScan(global::Request request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_StopBleScan, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Reply> StopBleScanAsync(global::Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return StopBleScanAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Reply> StopBleScanAsync(global::Request request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_StopBleScan, null, options, request);
    }
    /// <summary>
    /// Streaming calls have no blocking form. This returns an AsyncServerStreamingCall right away,
    /// and PhoneList messages are read through its ResponseStream.
    /// </summary>
    public virtual grpc::AsyncServerStreamingCall<global::PhoneList> SubBleScanResultById(global::Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return SubBleScanResultById(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncServerStreamingCall<global::PhoneList> SubBleScanResultById(global::Request request, grpc::CallOptions options)
    {
      // Each ResponseStream.MoveNext awaits the next PhoneList and returns false once the server
      // completes the stream. A failing status surfaces as RpcException from MoveNext, and
      // disposing the call cancels a stream that is still open.
      return CallInvoker.AsyncServerStreamingCall(__Method_SubBleScanResultById, null, options, request);
    }
    /// <summary>
    /// Sent as a separate unary call. The stream from SubBleScanResultById stays open on the client
    /// until the server ends it or the caller disposes that call.
    /// </summary>
    public virtual global::Reply UnSubBleScanResultById(global::Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return UnSubBleScanResultById(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Reply UnSubBleScanResultById(global::Request request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_UnSubBleScanResultById, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Reply> UnSubBleScanResultByIdAsync(global::Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return UnSubBleScanResultByIdAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Reply> UnSubBleScanResultByIdAsync(global::Request request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_UnSubBleScanResultById, null, options, request);
    }
    /// <summary>
    /// Sends a ConnectRequest. Only the request type differs from the StartBleScan overloads.
    /// </summary>
    public virtual global::Reply BleConnectPhone(global::ConnectRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return BleConnectPhone(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Reply BleConnectPhone(global::ConnectRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_BleConnectPhone, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Reply> BleConnectPhoneAsync(global::ConnectRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return BleConnectPhoneAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Reply> BleConnectPhoneAsync(global::ConnectRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_BleConnectPhone, null, options, request);
    }
    /// <summary>
    /// Blocking TearDown; it fails with RpcException like the other blocking calls.
    /// </summary>
    public virtual global::Reply TearDown(global::Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return TearDown(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Reply TearDown(global::Request request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_TearDown, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Reply> TearDownAsync(global::Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return TearDownAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Reply> TearDownAsync(global::Request request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_TearDown, null, options, request);
    }
    /// <summary>
    /// Blocks until the server returns a CurrentPhone.
    /// </summary>
    public virtual global::CurrentPhone GetConnectedDeviceInfo(global::Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return GetConnectedDeviceInfo(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::CurrentPhone GetConnectedDeviceInfo(global::Request request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_GetConnectedDeviceInfo, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::CurrentPhone> GetConnectedDeviceInfoAsync(global::Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return GetConnectedDeviceInfoAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::CurrentPhone> GetConnectedDeviceInfoAsync(global::Request request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_GetConnectedDeviceInfo, null, options, request);
    }
    /// <summary>
    /// Blocks until the server returns a QRCodeInfo.
    /// </summary>
    public virtual global::QRCodeInfo GetQRCodeInfo(global::Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return GetQRCodeInfo(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::QRCodeInfo GetQRCodeInfo(global::Request request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_GetQRCodeInfo, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::QRCodeInfo> GetQRCodeInfoAsync(global::Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return GetQRCodeInfoAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::QRCodeInfo> GetQRCodeInfoAsync(global::Request request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_GetQRCodeInfo, null, options, request);
    }
    public virtual global::Reply DisposeQrCode(global::Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return DisposeQrCode(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Reply DisposeQrCode(global::Request request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_DisposeQrCode, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Reply> DisposeQrCodeAsync(global::Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return DisposeQrCodeAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Reply> DisposeQrCodeAsync(global::Request request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_DisposeQrCode, null, options, request);
    }
    /// <summary>
    /// The deadline is an absolute DateTime, not a timeout. Reusing one value across repeated
    /// KeepAlive calls will eventually pass a time that has already gone, and the call then fails
    /// with DeadlineExceeded, so compute a fresh deadline for each call.
    /// </summary>
    public virtual global::Reply KeepAlive(global::Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return KeepAlive(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Reply KeepAlive(global::Request request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_KeepAlive, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Reply> KeepAliveAsync(global::Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return KeepAliveAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Reply> KeepAliveAsync(global::Request request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_KeepAlive, null, options, request);
    }
    /// <summary>
    /// Blocking StartCast; it uses the same Request and Reply types as StartBleScan.
    /// </summary>
    public virtual global::Reply StartCast(global::Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return StartCast(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Reply StartCast(global::Request request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_StartCast, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Reply> StartCastAsync(global::Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return StartCastAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Reply> StartCastAsync(global::Request request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_StartCast, null, options, request);
    }
    public virtual global::Reply StopCast(global::Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return StopCast(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Reply StopCast(global::Request request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_StopCast, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Reply> StopCastAsync(global::Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return StopCastAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Reply> StopCastAsync(global::Request request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_StopCast, null, options, request);
    }
    /// <summary>
    /// Sends a NetworkShareStateRequest and blocks for the Reply.
    /// </summary>
    public virtual global::Reply SetShareNetworkState(global::NetworkShareStateRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return SetShareNetworkState(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Reply SetShareNetworkState(global::NetworkShareStateRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_SetShareNetworkState, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Reply> SetShareNetworkStateAsync(global::NetworkShareStateRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return SetShareNetworkStateAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Reply> SetShareNetworkStateAsync(global::NetworkShareStateRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_SetShareNetworkState, null, options, request);
    }
    /// <summary>
    /// Sends a PhoneConnectRequest and blocks for the Reply.
    /// </summary>
    public virtual global::Reply PhoneConnectAnswers(global::PhoneConnectRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return PhoneConnectAnswers(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Reply PhoneConnectAnswers(global::PhoneConnectRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_PhoneConnectAnswers, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Reply> PhoneConnectAnswersAsync(global::PhoneConnectRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return PhoneConnectAnswersAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Reply> PhoneConnectAnswersAsync(global::PhoneConnectRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_PhoneConnectAnswers, null, options, request);
    }
    /// <summary>
    /// Sends an Adapter and blocks for a single AdapterState.
    /// </summary>
    public virtual global::AdapterState GetAdapterState(global::Adapter request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return GetAdapterState(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::AdapterState GetAdapterState(global::Adapter request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_GetAdapterState, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::AdapterState> GetAdapterStateAsync(global::Adapter request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return GetAdapterStateAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::AdapterState> GetAdapterStateAsync(global::Adapter request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_GetAdapterState, null, options, request);
    }
    /// <summary>
    /// The second streaming call. AdapterState messages arrive through the ResponseStream of the
    /// returned call until the server finishes or the call is disposed.
    /// </summary>
    public virtual grpc::AsyncServerStreamingCall<global::AdapterState> SubAdapterStateChangeById(global::Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return SubAdapterStateChangeById(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncServerStreamingCall<global::AdapterState> SubAdapterStateChangeById(global::Request request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncServerStreamingCall(__Method_SubAdapterStateChangeById, null, options, request);
    }
    /// <summary>
    /// Unary unsubscribe sent separately from the AdapterState stream it names.
    /// </summary>
    public virtual global::Reply UnSubAdapterStateChangeById(global::Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return UnSubAdapterStateChangeById(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Reply UnSubAdapterStateChangeById(global::Request request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_UnSubAdapterStateChangeById, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Reply> UnSubAdapterStateChangeByIdAsync(global::Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return UnSubAdapterStateChangeByIdAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Reply> UnSubAdapterStateChangeByIdAsync(global::Request request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_UnSubAdapterStateChangeById, null, options, request);
    }
    /// <summary>
    /// Sends an Adapter, like GetAdapterState, but expects a Reply.
    /// </summary>
    public virtual global::Reply OpenAdapter(global::Adapter request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return OpenAdapter(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Reply OpenAdapter(global::Adapter request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_OpenAdapter, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Reply> OpenAdapterAsync(global::Adapter request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return OpenAdapterAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Reply> OpenAdapterAsync(global::Adapter request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_OpenAdapter, null, options, request);
    }
    /// <summary>
    /// ClientBase calls this when it needs a copy of the client with a changed configuration. A
    /// subclass of PCTalmeraClient that does not override it gets plain PCTalmeraClient copies.
    /// </summary>
    protected override PCTalmeraClient NewInstance(ClientBaseConfiguration configuration)
    {
      return new PCTalmeraClient(configuration);
    }
  }

  /// <summary>Creates service definition that can be registered with a server</summary>
  /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
  public static grpc::ServerServiceDefinition BindService(PCTalmeraBase serviceImpl)
  {
    // Builds a definition that maps each of the eighteen descriptors to the matching handler on
    // serviceImpl. The method groups are bound to serviceImpl immediately, so serviceImpl must be
    // non-null here, unlike in the ServiceBinderBase overload.
    return grpc::ServerServiceDefinition.CreateBuilder()
        .AddMethod(__Method_StartBleScan, serviceImpl.StartBleScan)
        .AddMethod(__Method_StopBleScan, serviceImpl.StopBleScan)
        .AddMethod(__Method_SubBleScanResultById, serviceImpl.SubBleScanResultById)
        .AddMethod(__Method_UnSubBleScanResultById, serviceImpl.UnSubBleScanResultById)
        .AddMethod(__Method_BleConnectPhone, serviceImpl.BleConnectPhone)
        .AddMethod(__Method_TearDown, serviceImpl.TearDown)
        .AddMethod(__Method_GetConnectedDeviceInfo, serviceImpl.GetConnectedDeviceInfo)
        .AddMethod(__Method_GetQRCodeInfo, serviceImpl.GetQRCodeInfo)
        .AddMethod(__Method_DisposeQrCode, serviceImpl.DisposeQrCode)
        .AddMethod(__Method_KeepAlive, serviceImpl.KeepAlive)
        .AddMethod(__Method_StartCast, serviceImpl.StartCast)
        .AddMethod(__Method_StopCast, serviceImpl.StopCast)
        .AddMethod(__Method_SetShareNetworkState, serviceImpl.SetShareNetworkState)
        .AddMethod(__Method_PhoneConnectAnswers, serviceImpl.PhoneConnectAnswers)
        .AddMethod(__Method_GetAdapterState, serviceImpl.GetAdapterState)
        .AddMethod(__Method_SubAdapterStateChangeById, serviceImpl.SubAdapterStateChangeById)
        .AddMethod(__Method_UnSubAdapterStateChangeById, serviceImpl.UnSubAdapterStateChangeById)
        .AddMethod(__Method_OpenAdapter, serviceImpl.OpenAdapter).Build();
  }

  /// <summary>Register service method with a service binder with or without implementation. Useful when customizing the service binding logic.</summary>
  /// <param name="serviceBinder">Service methods will be bound by calling <c>AddMethod</c> on this object.</param>
  /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
  public static void BindService(grpc::ServiceBinderBase serviceBinder, PCTalmeraBase serviceImpl)
  {
    // A null serviceImpl registers every descriptor with a null handler, which lets a binder learn
    // the method list and types without any implementation. Otherwise each handler is wrapped in a
    // delegate whose type matches the descriptor's call shape.
    serviceBinder.AddMethod(__Method_StartBleScan, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Request, global::Reply>(serviceImpl.StartBleScan));
    serviceBinder.AddMethod(__Method_StopBleScan, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Request, global::Reply>(serviceImpl.StopBleScan));
    // Streaming methods take a ServerStreamingServerMethod delegate, which gives the handler its
    // response stream writer. The two streaming entries are this one and SubAdapterStateChangeById
    // below.
    serviceBinder.AddMethod(__Method_SubBleScanResultById, serviceImpl == null ? null : new grpc::ServerStreamingServerMethod<global::Request, global::PhoneList>(serviceImpl.SubBleScanResultById));
    serviceBinder.AddMethod(__Method_UnSubBleScanResultById, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Request, global::Reply>(serviceImpl.UnSubBleScanResultById));
    serviceBinder.AddMethod(__Method_BleConnectPhone, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::ConnectRequest, global::Reply>(serviceImpl.BleConnectPhone));
    serviceBinder.AddMethod(__Method_TearDown, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Request, global::Reply>(serviceImpl.TearDown));
    serviceBinder.AddMethod(__Method_GetConnectedDeviceInfo, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Request, global::CurrentPhone>(serviceImpl.GetConnectedDeviceInfo));
    serviceBinder.AddMethod(__Method_GetQRCodeInfo, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Request, global::QRCodeInfo>(serviceImpl.GetQRCodeInfo));
    serviceBinder.AddMethod(__Method_DisposeQrCode, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Request, global::Reply>(serviceImpl.DisposeQrCode));
    serviceBinder.AddMethod(__Method_KeepAlive, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Request, global::Reply>(serviceImpl.KeepAlive));
    serviceBinder.AddMethod(__Method_StartCast, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Request, global::Reply>(serviceImpl.StartCast));
    serviceBinder.AddMethod(__Method_StopCast, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Request, global::Reply>(serviceImpl.StopCast));
    serviceBinder.AddMethod(__Method_SetShareNetworkState, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::NetworkShareStateRequest, global::Reply>(serviceImpl.SetShareNetworkState));
    serviceBinder.AddMethod(__Method_PhoneConnectAnswers, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::PhoneConnectRequest, global::Reply>(serviceImpl.PhoneConnectAnswers));
    serviceBinder.AddMethod(__Method_GetAdapterState, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Adapter, global::AdapterState>(serviceImpl.GetAdapterState));
    // The second streaming registration; its delegate type must agree with the ServerStreaming
    // shape declared in its descriptor.
    serviceBinder.AddMethod(__Method_SubAdapterStateChangeById, serviceImpl == null ? null : new grpc::ServerStreamingServerMethod<global::Request, global::AdapterState>(serviceImpl.SubAdapterStateChangeById));
    serviceBinder.AddMethod(__Method_UnSubAdapterStateChangeById, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Request, global::Reply>(serviceImpl.UnSubAdapterStateChangeById));
    // Keeps the same descriptor order as the builder overload, so both overloads register the same
    // eighteen methods.
    serviceBinder.AddMethod(__Method_OpenAdapter, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Adapter, global::Reply>(serviceImpl.OpenAdapter));
  }

}
#endregion
