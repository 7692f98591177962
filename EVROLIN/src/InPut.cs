/*
 * Holds Android motion-event action codes and the touch limit used by the input conversion.
 */
namespace EVROLIN
{
    public class InPut
    {
        public enum AndroidMotioneventAction
        {
            /// <summary>
            /// Masking with 0xff gives the bare action; for 0x0105 that is POINTER_DOWN.
            /// </summary>
            AMOTION_EVENT_ACTION_MASK = 0xff,
            /// <summary>
            /// Bits 8 to 15 hold the pointer index: 0x0105 is pointer 1.
            /// </summary>
            AMOTION_EVENT_ACTION_POINTER_INDEX_MASK = 0xff00,
            AMOTION_EVENT_ACTION_DOWN = 0,
            AMOTION_EVENT_ACTION_UP = 1,
            AMOTION_EVENT_ACTION_MOVE = 2,
            AMOTION_EVENT_ACTION_CANCEL = 3,
            AMOTION_EVENT_ACTION_OUTSIDE = 4,
            AMOTION_EVENT_ACTION_POINTER_DOWN = 5,
            AMOTION_EVENT_ACTION_POINTER_UP = 6,
            AMOTION_EVENT_ACTION_HOVER_MOVE = 7,
            AMOTION_EVENT_ACTION_SCROLL = 8,
            AMOTION_EVENT_ACTION_HOVER_ENTER = 9,
            AMOTION_EVENT_ACTION_HOVER_EXIT = 10,
            AMOTION_EVENT_ACTION_BUTTON_PRESS = 11,
            AMOTION_EVENT_ACTION_BUTTON_RELEASE = 12
        }
        /// <summary>
        /// At most ten touch points at once.
        /// </summary>
        public const int MULTI_TOUCH_MAX_NUM = 10;
    }


}
