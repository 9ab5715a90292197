namespace DOCGEN.Klassen
{
    internal class SyndFExcel
    {
        public SyndFExcel()

        {
        }
    }
}
