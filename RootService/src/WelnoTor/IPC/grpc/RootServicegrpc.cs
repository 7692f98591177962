/*
 * Implements the gRPC SystemService on top of the native RunTimeInformation calls and the hotspot
 * manager. List calls get a native array and a count. They copy each record into a protobuf
 * message by stepping a pointer one struct size at a time, decode the byte buffers as UTF-8, and
 * free the array through FreeMemory. Status and set calls encode the requested name as UTF-8 bytes
 * and pass it straight to the native function. Every handler does its work synchronously and
 * returns an already-completed task.
 */
using Google.Protobuf;
using Grpc.Core;
using log4net.Util;
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using WelnoTor.RootServiceSrc.PCManager;
using WelnoTor.RootServiceSrc.WLS;
using WelnoTor.Util;
using WelnoTor.RootServiceSrc.WLS.Implement;

namespace WelnoTor.IPC.grpc
{
    public class RootServicegrpc : SystemService.SystemServiceBase
    {
        /// <summary>
        /// Returns an empty task list when the native call fails or returns no array; FreeMemory is
        /// called only when an array was actually returned.
        /// </summary>
        public override Task<GetRunTaskResponse> GetRunTask(Empty request, ServerCallContext context)
        {
            LogUtil.logger.Debug($"GetRunTask");
            IntPtr pointer = IntPtr.Zero;
            int count = 0;
            int ret = PCManagerWorkSpace.GetRunTask(ref pointer, ref count);
            GetRunTaskResponse getRunTaskResponse = new GetRunTaskResponse();
            if (ret == 0 && pointer != IntPtr.Zero)
            {
                // The base address is kept because pointer moves during the loop, and FreeMemory
                // needs the start of the block.
                IntPtr original = pointer;
                for (int i = 0; i < count; i++)
                {
                    // PtrToStructure copies each 255-byte buffer into a new managed array, so the
                    // data is still readable after the native block is freed.
                    PCManagerWorkSpace.TASKINFO taskInfo = (PCManagerWorkSpace.TASKINFO)Marshal.PtrToStructure(pointer, typeof(PCManagerWorkSpace.TASKINFO));
                    getRunTaskResponse.Tasks.Add(new TaskInfo()
                    {
                        Name = EncodingUtil.ConvertByteArrayToUtf8(taskInfo.Name),
                        Description = EncodingUtil.ConvertByteArrayToUtf8(taskInfo.Description),
                        Author = EncodingUtil.ConvertByteArrayToUtf8(taskInfo.Author),
                        ImagePath = EncodingUtil.ConvertByteArrayToUtf8(taskInfo.ImagePath),
                        Args = EncodingUtil.ConvertByteArrayToUtf8(taskInfo.Args),
                        OnOff = taskInfo.OnOff,
                        IsReco = taskInfo.IsReco
                    });

                    // Steps by Marshal.SizeOf(TASKINFO), which is 1284 bytes, so with count 3 the
                    // records are read at offsets 0, 1284 and 2568 from the base; ToInt64 keeps
                    // the sum correct in both 32- and 64-bit processes.
                    pointer = new IntPtr(pointer.ToInt64() + Marshal.SizeOf(typeof(PCManagerWorkSpace.TASKINFO)));
                }
                PCManagerWorkSpace.FreeMemory(original);
            }
            // The repeated field's ToString renders the collected tasks as JSON text for the debug
            // log.
            LogUtil.logger.Debug($"GetRunTask getRunTaskResponse: {getRunTaskResponse.Tasks.ToString()}");
            return Task.FromResult(getRunTaskResponse);
        }

        /// <summary>
        /// Same walk as GetRunTask, over SERVICEINFO records 1292 bytes apart; Status and StartUp
        /// are copied as the native numbers without translation.
        /// </summary>
        public override Task<GetRunServicesResponse> GetRunServices(Empty request, ServerCallContext context)
        {
            LogUtil.logger.Debug($"GetRunServices");
            IntPtr pointer = IntPtr.Zero;
            int count = 0;
            int ret = PCManagerWorkSpace.GetRunServices(ref pointer, ref count);
            GetRunServicesResponse getRunServicesResponse = new GetRunServicesResponse();
            if (ret == 0 && pointer != IntPtr.Zero)
            {
                IntPtr original = pointer;
                for (int i = 0; i < count; i++)
                {
                    PCManagerWorkSpace.SERVICEINFO serviceInfo = (PCManagerWorkSpace.SERVICEINFO)Marshal.PtrToStructure(pointer, typeof(PCManagerWorkSpace.SERVICEINFO));
                    getRunServicesResponse.Services.Add(new ServiceInfo()
                    {
                        Name = EncodingUtil.ConvertByteArrayToUtf8(serviceInfo.Name),
                        StartUp = serviceInfo.StartUp,
                        Status = serviceInfo.Status,
                        CmdLine = EncodingUtil.ConvertByteArrayToUtf8(serviceInfo.CmdLine),
                        Description = EncodingUtil.ConvertByteArrayToUtf8(serviceInfo.Description),
                        DisplayName = EncodingUtil.ConvertByteArrayToUtf8(serviceInfo.DisplayName),
                        ImageName = EncodingUtil.ConvertByteArrayToUtf8(serviceInfo.ImageName),
                        IsReco = serviceInfo.IsReco,
                        OnOff = serviceInfo.OnOff,
                    });

                    pointer = new IntPtr(pointer.ToInt64() + Marshal.SizeOf(typeof(PCManagerWorkSpace.SERVICEINFO)));
                }
                PCManagerWorkSpace.FreeMemory(original);
            }
            LogUtil.logger.Debug($"GetRunServices getRunServicesResponse: {getRunServicesResponse.Services.ToString()}");
            return Task.FromResult(getRunServicesResponse);
        }

        public override Task<GetRunRegResponse> GetRunReg(Empty request, ServerCallContext context)
        {
            LogUtil.logger.Debug($"GetRunReg");
            IntPtr pointer = IntPtr.Zero;
            int count = 0;
            int ret = PCManagerWorkSpace.GetRunReg(ref pointer, ref count);
            GetRunRegResponse getRunRegResponse = new GetRunRegResponse();
            // Here success is a return of 1, whereas the task and service lists require 0; any
            // other value yields an empty list.
            if (ret == 1 && pointer != IntPtr.Zero)
            {
                IntPtr original = pointer;
                for (int i = 0; i < count; i++)
                {
                    PCManagerWorkSpace.REGINFO regInfo = (PCManagerWorkSpace.REGINFO)Marshal.PtrToStructure(pointer, typeof(PCManagerWorkSpace.REGINFO));
                    getRunRegResponse.Regs.Add(new RegInfo()
                    {
                        Name = EncodingUtil.ConvertByteArrayToUtf8(regInfo.Name),
                        IsReco = regInfo.IsReco,
                        OnOff = regInfo.OnOff,
                        Value = EncodingUtil.ConvertByteArrayToUtf8(regInfo.Value)
                    });
                    // REGINFO records are 520 bytes apart.
                    pointer = new IntPtr(pointer.ToInt64() + Marshal.SizeOf(typeof(PCManagerWorkSpace.REGINFO)));
                }
                PCManagerWorkSpace.FreeMemory(original);
            }
            LogUtil.logger.Debug($"GetRunReg getRunRegResponse: {getRunRegResponse.Regs.ToString()}");
            return Task.FromResult(getRunRegResponse);
        }
        /// <summary>
        /// OnOff is copied into the response only when the native call returns 0; otherwise the
        /// response carries the preset 0.
        /// </summary>
        public override Task<RunStatusResponse> GetRunRegStatus(RunStatusRequest request, ServerCallContext context)
        {
            LogUtil.logger.Debug($"GetRunRegStatus request: {request.Name.ToString()}");
            int OnOff = 0;
            RunStatusResponse runStatusResponse = new RunStatusResponse();
            runStatusResponse.OnOff = 0;

            // The list calls decode names with the same UTF-8 encoding, so a name taken from
            // GetRunReg is sent back as the same bytes, minus the trailing zero padding.
            byte[] tNameBytes = System.Text.Encoding.UTF8.GetBytes(request.Name);
            // BitConverter.ToString writes the bytes as hyphen-separated hex; for example, the
            // name "ab" is logged as 61-62.
            LogUtil.logger.Debug($"tNameBytes: {BitConverter.ToString(tNameBytes)}");
            if (PCManagerWorkSpace.GetRunRegStatus(tNameBytes, ref OnOff) == 0)
            {
                runStatusResponse.OnOff = OnOff;
            }
            LogUtil.logger.Debug($"GetRunRegStatus runStatusResponse: {runStatusResponse.OnOff}");
            return Task.FromResult(runStatusResponse);
        }

        /// <summary>
        /// Same pattern as GetRunRegStatus, querying a service by name.
        /// </summary>
        public override Task<RunStatusResponse> GetRunServiceStatus(RunStatusRequest request, ServerCallContext context)
        {
            LogUtil.logger.Debug($"GetRunServiceStatus request: {request.Name.ToString()}");
            int OnOff = 0;
            RunStatusResponse runStatusResponse = new RunStatusResponse();
            runStatusResponse.OnOff = 0;
            byte[] tNameBytes = System.Text.Encoding.UTF8.GetBytes(request.Name);
            LogUtil.logger.Debug($"tNameBytes: {BitConverter.ToString(tNameBytes)}");
            if (PCManagerWorkSpace.GetRunServiceStatus(tNameBytes, ref OnOff) == 0)
            {
                runStatusResponse.OnOff = OnOff;
            }
            LogUtil.logger.Debug($"GetRunServiceStatus runStatusResponse: {runStatusResponse.OnOff}");
            return Task.FromResult(runStatusResponse);
        }
        /// <summary>
        /// Same pattern as GetRunRegStatus, querying a task by name.
        /// </summary>
        public override Task<RunStatusResponse> GetRunTaskStatus(RunStatusRequest request, ServerCallContext context)
        {
            LogUtil.logger.Debug($"GetRunTaskStatus request: {request.Name.ToString()}");
            int OnOff = 0;
            RunStatusResponse runStatusResponse = new RunStatusResponse();
            runStatusResponse.OnOff = 0;
            byte[] tNameBytes = System.Text.Encoding.UTF8.GetBytes(request.Name);
            LogUtil.logger.Debug($"tNameBytes: {BitConverter.ToString(tNameBytes)}");
            if (PCManagerWorkSpace.GetRunTaskStatus(tNameBytes, ref OnOff) == 0)
            {
                runStatusResponse.OnOff = OnOff;
            }
            LogUtil.logger.Debug($"GetRunTaskStatus runStatusResponse: {runStatusResponse.OnOff}");
            return Task.FromResult(runStatusResponse);
        }
        /// <summary>
        /// The native return value is forwarded unchanged as Result; this handler does not
        /// interpret it.
        /// </summary>
        public override Task<SetRunStatusResponse> SetRunRegStatus(SetRunStatusRequest request, ServerCallContext context)
        {
            LogUtil.logger.Debug($"SetRunRegStatus request Name: {request.Name}" + $" OnOff:{request.OnOff.ToString()}");
            SetRunStatusResponse setRunStatusResponse = new SetRunStatusResponse();
            byte[] tNameBytes = System.Text.Encoding.UTF8.GetBytes(request.Name);
            LogUtil.logger.Debug($"tNameBytes: {BitConverter.ToString(tNameBytes)}");
            setRunStatusResponse.Result = PCManagerWorkSpace.SetRunRegStatus(tNameBytes, request.OnOff);
            LogUtil.logger.Debug($"SetRunRegStatus setRunStatusResponse Result: {setRunStatusResponse.Result}");
            return Task.FromResult(setRunStatusResponse);
        }
        /// <summary>
        /// Same pattern as SetRunRegStatus, applied to a service by name.
        /// </summary>
        public override Task<SetRunStatusResponse> SetRunServiceStatus(SetRunStatusRequest request, ServerCallContext context)
        {
            LogUtil.logger.Debug($"SetRunServiceStatus request Name: {request.Name.ToString()}" + $" OnOff:{request.OnOff.ToString()}");
            SetRunStatusResponse setRunStatusResponse = new SetRunStatusResponse();
            byte[] tNameBytes = System.Text.Encoding.UTF8.GetBytes(request.Name);
            LogUtil.logger.Debug($"tNameBytes: {BitConverter.ToString(tNameBytes)}");
            setRunStatusResponse.Result = PCManagerWorkSpace.SetRunServiceStatus(tNameBytes, request.OnOff);
            LogUtil.logger.Debug($"SetRunServiceStatus setRunStatusResponse Result: {setRunStatusResponse.Result}");
            return Task.FromResult(setRunStatusResponse);
        }
        /// <summary>
        /// Same pattern as SetRunRegStatus, applied to a task by name.
        /// </summary>
        public override Task<SetRunStatusResponse> SetRunTaskStatus(SetRunStatusRequest request, ServerCallContext context)
        {
            LogUtil.logger.Debug($"SetRunTaskStatus request Name: {request.Name.ToString()}" + $" OnOff:{request.OnOff.ToString()}");
            SetRunStatusResponse setRunStatusResponse = new SetRunStatusResponse();
            byte[] tNameBytes = System.Text.Encoding.UTF8.GetBytes(request.Name);
            LogUtil.logger.Debug($"tNameBytes: {BitConverter.ToString(tNameBytes)}");
            setRunStatusResponse.Result = PCManagerWorkSpace.SetRunTaskStatus(tNameBytes, request.OnOff);
            LogUtil.logger.Debug($"SetRunTaskStatus setRunStatusResponse Result: {setRunStatusResponse.Result}");
            return Task.FromResult(setRunStatusResponse);
        }
        /// <summary>
        /// The gRPC call stays blocked while the batch files run and, if they start, while waiting
        /// up to about ten seconds for the marker file.
        /// </summary>
        public override Task<OperationStatus> TurnOnHotspot(TurnOnHotspotRequest request, ServerCallContext context)
        {
            LogUtil.logger.Debug($"TurnOnHotspot request Ip: {request.Ip.ToString()}");
            bool ret = WLSWorkSpace.Instance.HotspotManager.TurnOnHotspot(request.Ip);
            LogUtil.logger.Debug($"TurnOnHotspot OperationStatus Success: {ret}");
            return Task.FromResult(new OperationStatus() { Success = ret });
        }

        /// <summary>
        /// Runs the IP-renewal batch file to completion and reports whether writing and running it
        /// threw no exception.
        /// </summary>
        public override Task<OperationStatus> TurnOffHotspot(TurnOffHotspotRequest request, ServerCallContext context)
        {
            LogUtil.logger.Debug($"TurnOffHotspot request");
            bool ret =  WLSWorkSpace.Instance.HotspotManager.TurnOffHotspot();
            LogUtil.logger.Debug($"TurnOffHotspot OperationStatus Success: {ret}");
            return Task.FromResult(new OperationStatus() { Success = ret });
        } 
    }
}
