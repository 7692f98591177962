/*
 * Declares the native interface to RunTimeInformation.dll. It has three fixed-layout records for
 * reg, service and task entries, and list functions that fill in a pointer to an array of those
 * records plus a count. It also has per-name status getters and setters, and FreeMemory to release
 * returned arrays. Every function uses the cdecl convention; list callers step through the array
 * by Marshal.SizeOf and must free the base pointer afterwards.
 */
using System;
using System.Runtime.InteropServices;

namespace WelnoTor.RootServiceSrc.PCManager
{
    public class PCManagerWorkSpace
    {
        /// <summary>
        /// Each text field is an inline 255-byte buffer. With Pack = 4, Name and Value end at byte
        /// 510, OnOff starts at 512 after two padding bytes, and SizeOf is 520.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Ansi)]
        public struct REGINFO
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            public byte[] Name;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            public byte[] Value;
            public int OnOff;
            public int IsReco;
        }

        /// <summary>
        /// The five buffers end at 1275; padding to 1276 places Status, StartUp, OnOff and IsReco
        /// at 1276 through 1288, giving a SizeOf of 1292. PtrToStructure copies by these offsets,
        /// so field order and sizes must match the native struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Ansi)]
        public struct SERVICEINFO
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            public byte[] Name;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            public byte[] DisplayName;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            public byte[] ImageName;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            public byte[] CmdLine;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            public byte[] Description;
            public uint Status;
            public int StartUp;
            public int OnOff;
            public int IsReco;
        }
        /// <summary>
        /// Five buffers end at 1275, OnOff sits at 1276 and IsReco at 1280, so SizeOf is 1284, the
        /// stride GetRunTask's caller steps by.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Ansi)]
        public struct TASKINFO
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            public byte[] Name;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            public byte[] Description;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            public byte[] Author;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            public byte[] ImagePath;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            public byte[] Args;
            public int OnOff;
            public int IsReco;
        }


        /// <summary>
        /// The native side writes a pointer to count contiguous TASKINFO records and the count
        /// itself; the gRPC caller treats a return of 0 as success.
        /// </summary>
        [DllImport("RunTimeInformation.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetRunTask(ref IntPtr PTaskInfo, ref int count);

        [DllImport("RunTimeInformation.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetRunServices(ref IntPtr PServiceInfo, ref int count);

        /// <summary>
        /// The gRPC caller treats a return of 1, not 0, as success for this list.
        /// </summary>
        [DllImport("RunTimeInformation.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetRunReg(ref IntPtr PRegInfo, ref int count);

        /// <summary>
        /// The byte array is passed as a pointer to its first byte, and the status is written back
        /// through the ref parameter.
        /// </summary>
        [DllImport("RunTimeInformation.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetRunRegStatus(byte[] rName, ref int OnOff);

        [DllImport("RunTimeInformation.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetRunServiceStatus(byte[] sName, ref int OnOff);

        [DllImport("RunTimeInformation.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetRunTaskStatus(byte[] tName, ref int OnOff);

        /// <summary>
        /// The int result is passed back to the gRPC client as the response Result.
        /// </summary>
        [DllImport("RunTimeInformation.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetRunRegStatus(byte[] rName, int OnOff);

        [DllImport("RunTimeInformation.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetRunServiceStatus(byte[] sName, int OnOff);

        [DllImport("RunTimeInformation.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetRunTaskStatus(byte[] tName, int OnOff);

        /// <summary>
        /// Must receive the base pointer a list call returned, which is why callers keep a copy
        /// before stepping through the records.
        /// </summary>
        [DllImport("RunTimeInformation.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreeMemory(IntPtr pMemory);
    }
}
