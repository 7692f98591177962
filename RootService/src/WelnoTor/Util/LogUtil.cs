/*
 * Shares one log4net logger, named after the LogUtil type, across the program.
 * FilterOutDebugLevelLog sets that logger's level to Info, so the Debug calls in the gRPC handlers
 * are dropped.
 */
using log4net;
using log4net.Core;
using System.Reflection;

namespace WelnoTor.Util
{
    public class LogUtil
    {
        // 创建日志类
        public static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static void FilterOutDebugLevelLog()
        {
            ((log4net.Repository.Hierarchy.Logger)logger.Logger).Level = Level.Info;
        }
    }
}
