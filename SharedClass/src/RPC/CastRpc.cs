/*
 * Cast proxy: each method sends its own name without data through RpcBase, and OpenHotspot reads
 * back a HotspotModel.
 */
using SharedClass.RpcModels;

namespace SharedClass.RPC
{
    internal class CastRpc : RpcBase, ICastRpc
    {
        public void CloseCast()
        {
            RpcCall();
        }

        public HotspotModel OpenHotspot()
        {
            return RpcCall<HotspotModel>();
        }

        public void ReopenMainScreen()
        {
            RpcCall();
        }
    }
}
