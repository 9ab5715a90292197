/*
 * Declares clsConst as an empty static class with no members.
 */
namespace Model
{
    public static class clsConst
    {
    }
}
