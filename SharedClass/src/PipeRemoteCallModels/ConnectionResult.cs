/*
 * Result message carrying a remote IP, a result type and an optional auto-connect flag; each
 * constructor sets at most one property and leaves the rest at their defaults.
 */
namespace SharedClass.PipeRemoteCallModels
{
    public class ConnectionResult
    {
        public string RemoteIP { get; set; }

        public ConnectionResultType Result { get; set; }

        public bool? AutoConnect { get; set; }

        public ConnectionResult(string ip)
        {
            RemoteIP = ip;
        }

        public ConnectionResult(ConnectionResultType type)
        {
            Result = type;
        }

        public ConnectionResult()
        {
        }
    }
}
