/*
 * Holds plain data for key mapping as public fields, with no logic of its own. CtrlMouseMove,
 * CtrlSteerWheel and DelayData hold runtime state for mouse-look and steering control. BaseJson,
 * KeyInfo, Calibration, KeyData and Data describe key entries and their settings. Only DelayData's
 * constructor does any setup.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;

namespace EVROLIN
{
    public class CtrlMouseMove
    {

        /// <summary>
        /// Starts at the origin; lastConverPos, a struct, is also (0, 0) until set.
        /// </summary>
        public Point lastPos = new Point(0, 0);
        public Point lastConverPos;
        public bool touching;
        /// <summary>
        /// A DispatcherTimer ticks on the dispatcher thread it was created on, unlike the
        /// System.Timers.Timer in DelayData.
        /// </summary>
        public DispatcherTimer timer;
        public bool smallEyes;
    }
    public class DelayData
    {
        public Point currentPos;
        /// <summary>
        /// Not created by the constructor; it stays null until assigned.
        /// </summary>
        public System.Timers.Timer timer;
        public Queue<Point> queuePos;
        public Queue<uint> queueTimer;
        public int pressedNum;
        public DelayData()
        {
            currentPos = new Point(0, 0);
            queuePos = new Queue<Point>();
            queueTimer = new Queue<uint>();
        }
    }
    public class CtrlSteerWheel
    {
        public int touchKey;
        public bool pressedUp;
        public bool pressedDown;
        public bool pressedLeft;
        public bool pressedRight;
        /// <summary>
        /// Null until assigned; no instance is created here.
        /// </summary>
        public DelayData delayData;

    }
    public class BaseJson
    {
        public int type;
        public KeyInfo key1;
    }

    public class KeyInfo
    {
        public int key;
        public int id;
        public uint flags;
        public string extra;
        public string excludePackages;
        public string includePackages;
    }
    public class Calibration
    {
        /// <summary>
        /// Both calibration entries are plain KeyData and null until set.
        /// </summary>
        public KeyData mouseMoveCalibration;
        public KeyData steerWheelCalibration;           
    }
    public class KeyData
    {
        public int key;
        public int id;
        public Data data;
    }
    public class Data
    {
        public int type;
        public uint flags;
        public bool blockFlat;
        public bool enable;
        public bool useRelative;
        public int movingRadius;
        public int relativeX;
        public int relativeY;
        public int cursorSpeedMin;
        public int cursorSpeedMax;
        public float tabScale;
        /// <summary>
        /// These KeyInfo members are null until assigned.
        /// </summary>
        public KeyInfo steerWheelRightDown;
        public KeyInfo sprintLockWhileRight;
        public KeyInfo tabScaleTap;
        public KeyInfo tabScaleDouble;
        public KeyInfo tabScaleThreeTimes;
        public KeyInfo tabScaleFourTimes;
        public float swinging;
        public float steerWheelJoyStickMaxDegrees;
        public float steerWheelDegrees;
        public float wheelLengthCoefficient;
        public float lengthUp;
        public float lengthDown;
        public float lengthLeft;
        public float lengthRight;
        public float steerWheelAngle;
        public int widthRatio;
        public int heightRatio;
        public uint switchSide;
        
    }
    
    
}
