/*
 * Declares a public class that has no members.
 */
namespace SharedClass.ProcessCalls
{
    public class ProcessCall
    {

    }
}
