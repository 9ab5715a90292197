// Beispiel: stellt eine Word-Vorlage in die EDOKA-Datenbank, legt mit DocGen.GenDoc ein Dokument mit den
// angegebenen Werten an, erzeugt es mit Generate_Doc_EDOKA und schreibt das Ergebnis (und auf Wunsch ein PDF).
// Aufruf: dotnet run --project 001_DOCGEN/example -- <Vorlage.docx> <Ausgabe ohne Endung> [--pdf] [--faksimile] [--barcode] [Wert ...]
// Werte: Textmarke=Wert | Anfang..Ende=Wert (zwischen zwei Textmarken) | @Formularfeld=Wert
using System;
using System.IO;
using System.Linq;
using DOCGEN;
using DOCGEN.Generator;
using Model;
using Npgsql;

if (args.Length < 2)
{
    Console.WriteLine("Aufruf: <Vorlage.docx> <Ausgabe ohne Endung> [--pdf] [--faksimile] [--barcode] [Textmarke=Wert | Anfang..Ende=Wert | @Feld=Wert ...]");
    return 1;
}
string verbindung = Environment.GetEnvironmentVariable("EDOKA_CONNECTION") ?? "Host=localhost;Username=edoka;Password=edoka;Database=edoka";

// Die Vorlage in die Datenbank stellen
string extension = Path.GetExtension(args[0]).TrimStart('.').ToLower();
clsDocData daten = new clsDocData { UseEDOKA_Values = "TRUE" };
using (NpgsqlConnection conn = new NpgsqlConnection(verbindung))
{
    conn.Open();
    NpgsqlCommand cmd = new NpgsqlCommand("insert into vorlage (inhalt, dateityp, extension) values ($1, $2, $3) returning nr", conn);
    cmd.Parameters.Add(new NpgsqlParameter { Value = Convert.ToBase64String(File.ReadAllBytes(args[0])) });
    cmd.Parameters.Add(new NpgsqlParameter { Value = extension.ToUpper() });
    cmd.Parameters.Add(new NpgsqlParameter { Value = extension });
    daten.VorlageNr = (int)cmd.ExecuteScalar();
}

foreach (string arg in args.Skip(2).Where(a => a.Contains('=')))
{
    string name = arg.Substring(0, arg.IndexOf('='));
    clsDocValue wert = new clsDocValue { Value = arg.Substring(name.Length + 1) };
    if (name.StartsWith("@"))
    {
        wert.FieldName = name.Substring(1);
    }
    else
    {
        string[] marken = name.Split("..");
        wert.TMBeginn = marken[0];
        wert.TMEnd = marken.Length > 1 ? marken[1] : "";
    }
    daten.DocValues.Add(wert);
}

string id = new DocGen(verbindung).GenDoc(daten);
Console.WriteLine("EDOKA-Dokument " + id);

if (args.Contains("--faksimile"))
{
    File.Copy(Path.Combine(AppContext.BaseDirectory, "muster1.png"), @"x:\docdemo\unterschriften\muster1.png", true);
}
clsDocData auftrag = new clsDocData
{
    Dokumentid = id,
    Barcode = args.Contains("--barcode"),
    As_Faksimile = args.Contains("--faksimile") ? "True" : ""
};
DocGenerator_from_EDOKA generator = new DocGenerator_from_EDOKA(verbindung);
clsdok dok = generator.Generate_Doc_EDOKA(id, ref auftrag);
File.WriteAllBytes(args[1] + "." + dok.extension, Convert.FromBase64String(dok.dokument));
Console.WriteLine(args[1] + "." + dok.extension);
if (args.Contains("--pdf"))
{
    generator.DocToPDF(ref dok);
    File.WriteAllBytes(args[1] + ".pdf", Convert.FromBase64String(dok.dokument));
    Console.WriteLine(args[1] + ".pdf");
}
return 0;
