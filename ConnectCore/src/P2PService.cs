/*
 * Declares an empty internal class with no members or behavior.
 */
namespace ConnectCore
{
    class P2PService
    {
    }
}
