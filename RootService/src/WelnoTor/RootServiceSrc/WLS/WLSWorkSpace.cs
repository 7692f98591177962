/*
 * Keeps one process-wide instance that hands out the HotspotManager used by the gRPC hotspot
 * calls.
 */
using WelnoTor.RootServiceSrc.WLS.Implement;

namespace WelnoTor.RootServiceSrc.WLS
{
    public class WLSWorkSpace
    {
        private static WLSWorkSpace _instance = null;
        // 静态只读的对象，用于线程安全的初始化
        private static readonly object lockObject = new object();
        private HotspotManager hotspotManager = null;
        /// <summary>
        /// Double-checked locking: the unlocked null test skips the lock once the instance exists,
        /// and the test inside the lock stops two threads that both saw null from each creating
        /// one.
        /// </summary>
        public static WLSWorkSpace Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (lockObject)
                    {
                        if (_instance == null)
                        {
                            _instance = new WLSWorkSpace();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Created on first access; the manager holds only path strings built from the base
        /// directory.
        /// </summary>
        public HotspotManager HotspotManager
        {
            get
            {
                if (hotspotManager == null)
                {
                    hotspotManager = new HotspotManager();
                }
                return hotspotManager;
            }
        }
    }
}
