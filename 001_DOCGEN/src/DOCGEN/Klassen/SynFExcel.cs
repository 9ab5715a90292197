/*
 * Placeholder class with only an empty constructor and no members.
 */
namespace DOCGEN.Klassen
{
    internal class SynFExcel
    {
        public SynFExcel()

        {
        }
    }
}
