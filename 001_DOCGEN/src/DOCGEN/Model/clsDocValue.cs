/*
 * One value for a document, addressed either by a bookmark pair or by a form field name.
 */
namespace Model
{
    public class clsDocValue
    {
        public string TMBeginn { get; set; } = "";
        public string TMEnd { get; set; } = "";
        public string FieldName { get; set; } = "";
        public string Value { get; set; } = "";
    }
}
