/*
 * Names a macro and its bookmark; Create_EDOKA_Doc stores both for each document.
 */
namespace Model
{
    public class clsDocMacro
    {
        public string Name { get; set; } = "";
        public string BookMark { get; set; } = "";
    }
}
