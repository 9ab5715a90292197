// Beispiel: schreibt Code 128, Data Matrix und QR-Code als PNG-Dateien.
// Aufruf: dotnet run --project 002_VelriFen/example -- <Code128> <DataMatrix> <QRCode> [Ordner]
using System;
using System.IO;
using Barcoded;
using DataMatrix.net;
using VelriFen;

// Three contents are required; the output folder is optional and defaults to the current
// directory.
if (args.Length < 3)
{
    Console.WriteLine("Aufruf: <Code128-Inhalt> <DataMatrix-Inhalt> <QRCode-Inhalt> [Ausgabeordner]");
    return 1;
}
string ordner = args.Length > 3 ? args[3] : ".";
Directory.CreateDirectory(ordner);
BELTATRA_Barcode barcode = new BELTATRA_Barcode();
string[] dateien = { "code128.png", "datamatrix.png", "qrcode.png" };
// The order must match dateien: index 0 is Code 128, 1 is Data Matrix and 2 is QR code. Each call
// returns Base64 image data, which the loop decodes.
string[] bilder =
{
    barcode.Get_LinerBarcodeAsBase64(Symbology.Code128, args[0], args[0], "Below", "Arial", 10, 0),
    barcode.Get_DatamatrixAsBase64(DmtxScheme.DmtxSchemeAutoBest, args[1], 5, 10, 0, "Right", args[1], "Arial", 10),
    barcode.Get_QRCodeAsBase64("Text", args[2])
};
for (int i = 0; i < 3; i++)
{
    string pfad = Path.Combine(ordner, dateien[i]);
    File.WriteAllBytes(pfad, Convert.FromBase64String(bilder[i]));
    Console.WriteLine(pfad);
}
return 0;
