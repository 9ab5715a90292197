/*
 * Carries one document request between callers and EDOKA_DB: string flags, a bool Barcode, the
 * document id, the template number VorlageNr, and lists of values and macros that start empty
 * rather than null.
 */
using System.Collections.Generic;

namespace Model
{
    public class clsDocData
    {
        public string UseEDOKA_Values { get; set; } = "";
        public string As_Faksimile { get; set; } = "";
        public string Result_as_PDF { get; set; } = "";
        public bool Barcode { get; set; }
        public string Dokumentid { get; set; } = "";
        // Nummer der Vorlage, aus der das EDOKA-Dokument entsteht
        public int VorlageNr { get; set; }
        public List<clsDocValue> DocValues { get; set; } = new List<clsDocValue>();
        public List<clsDocMacro> DocMacros { get; set; } = new List<clsDocMacro>();
    }
}
