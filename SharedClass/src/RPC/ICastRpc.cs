using SharedClass.RpcModels;

namespace SharedClass.RPC
{
    /// <summary>
    /// Calls served by the cast process (SL).
    /// </summary>
    public interface ICastRpc : IRPC
    {
        void CloseCast();

        HotspotModel OpenHotspot();

        void ReopenMainScreen();
    }
}
