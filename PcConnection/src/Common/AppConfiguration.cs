/*
 * Declares an empty internal configuration class holding only a parameterless constructor.
 */
namespace PcConnection.Common
{
    class AppConfiguration
    {
        public AppConfiguration()
        {
        }
    }
}
