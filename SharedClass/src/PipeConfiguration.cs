/*
 * Declares an internal class that has no members.
 */
namespace SharedClass
{
    internal class PipeConfiguration
    {

    }
}
