/*
 * Declares clsConnectionProvider as an empty class with no members.
 */
namespace edoka_dms
{
    public class clsConnectionProvider
    {
    }
}
