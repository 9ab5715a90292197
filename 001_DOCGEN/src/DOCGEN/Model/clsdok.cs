/*
 * Holds a document's content, type and extension as strings, as GetDocumentAsBase64 reads them.
 */
namespace Model
{
    public class clsdok
    {
        public string dokument;
        public string doktype;
        public string extension;

        public clsdok(string dokument, string doktype, string extension)
        {
            this.dokument = dokument;
            this.doktype = doktype;
            this.extension = extension;
        }
    }
}
