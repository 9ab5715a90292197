/*
 * Stores templates and documents in PostgreSQL through Npgsql. Every method opens its own
 * connection from connectionstring, runs one statement with positional $1..$n parameters bound by
 * Befehl, and then disposes the connection. Reads go through Get_Tabledata, which returns the
 * result and also leaves it in dsdaten, so a caller may use either one. Create_EDOKA_Doc writes a
 * dokument row plus its value and macro rows in one transaction and returns the id the database
 * generated.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using Model;
using Npgsql;

namespace EDOKA_Database
{
    // EDOKAs Datenbankschicht. EDOKA lief auf SQL Server; hier auf PostgreSQL über Npgsql (Schema: edoka.sql).
    public class EDOKA_DB
    {
        /// <summary>
        /// Has to be set before any call, since the parameterless constructor leaves it empty; a
        /// new connection is opened from it on each call.
        /// </summary>
        public string connectionstring = "";
        /// <summary>
        /// Collects result tables. ClearDataset true resets it to the one new table, while false
        /// appends, so Tables[0] stays the oldest result kept.
        /// </summary>
        public DataSet dsdaten = new DataSet();

        public EDOKA_DB()
        {
        }

        public EDOKA_DB(string connectionstring)
        {
            this.connectionstring = connectionstring;
        }

        // Führt das SQL aus; das Ergebnis steht danach in dsdaten.Tables[0] (ClearDataset) und wird zurückgegeben.
        // "exec prozedur args" (T-SQL) wird als Aufruf der gleichnamigen PostgreSQL-Funktion ausgeführt.
        public DataTable Get_Tabledata(string sql, bool StoredProc, bool ClearDataset, object[] parameter)
        {
            // Example: exec hole 5, 'x' becomes select * from hole(5, 'x'). Any SQL that does not
            // start with exec passes unchanged.
            sql = Regex.Replace(sql, @"^\s*exec\s+(\w+)\s*(.*)$", "select * from $1($2)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            using (NpgsqlConnection conn = Verbindung())
            using (NpgsqlCommand cmd = Befehl(conn, sql, parameter ?? new object[0]))
            {
                cmd.CommandType = StoredProc ? CommandType.StoredProcedure : CommandType.Text;
                DataTable tabelle = new DataTable();
                new NpgsqlDataAdapter(cmd).Fill(tabelle);
                if (ClearDataset)
                {
                    dsdaten.Tables.Clear();
                }
                dsdaten.Tables.Add(tabelle);
                return tabelle;
            }
        }

        public DataTable Get_Vorlage_By_DokumentID(string dokumentid)
        {
            // Joins through dokument to find the template of that document; an id with no match
            // gives an empty table.
            return Get_Tabledata("select v.inhalt, v.nr from vorlage v join dokument d on d.vorlage_nr = v.nr where d.dokumentid = $1", false, true, new object[] { dokumentid });
        }

        public DataTable Get_ApplicationType_from_Vorlage(int nr)
        {
            return Get_Tabledata("select dateityp, extension from vorlage where nr = $1", false, true, new object[] { nr });
        }

        // Legt ein Dokument der Vorlage docdata.VorlageNr an, mit seinen Werten und Makros; gibt die neue Dokument-ID zurück.
        public string Create_EDOKA_Doc(clsDocData docdata)
        {
            using (NpgsqlConnection conn = Verbindung())
            using (NpgsqlTransaction tx = conn.BeginTransaction())
            {
                string id = (string)Befehl(conn, "insert into dokument (vorlage_nr) values ($1) returning dokumentid", docdata.VorlageNr).ExecuteScalar();
                foreach (clsDocValue wert in docdata.DocValues)
                {
                    Befehl(conn, "insert into dokumentwert (dokumentid, beginntextmarke, endetextmarke, feldname, xvalue) values ($1, $2, $3, $4, $5)",
                        id, wert.TMBeginn, wert.TMEnd, wert.FieldName, wert.Value).ExecuteNonQuery();
                }
                // reihenfolge is the 1-based list position, so the DocMacros order is kept: the
                // first macro gets 1.
                for (int i = 0; i < docdata.DocMacros.Count; i++)
                {
                    Befehl(conn, "insert into dokumentmakro (dokumentid, makro, bookmark, reihenfolge) values ($1, $2, $3, $4)",
                        id, docdata.DocMacros[i].Name, docdata.DocMacros[i].BookMark, i + 1).ExecuteNonQuery();
                }
                // Disposing an uncommitted transaction rolls it back, so a failing insert leaves
                // no partial document behind.
                tx.Commit();
                return id;
            }
        }

        public clsdok GetDocumentAsBase64(string dokumentid)
        {
            DataTable dt = Get_Tabledata("select inhalt, doktype, extension from dokument where dokumentid = $1", false, true, new object[] { dokumentid });
            // An unknown id yields a clsdok of three empty strings, not null.
            if (dt.Rows.Count == 0)
            {
                return new clsdok("", "", "");
            }
            return new clsdok(dt.Rows[0]["inhalt"].ToString(), dt.Rows[0]["doktype"].ToString(), dt.Rows[0]["extension"].ToString());
        }

        private NpgsqlConnection Verbindung()
        {
            NpgsqlConnection conn = new NpgsqlConnection(connectionstring);
            conn.Open();
            return conn;
        }

        private static NpgsqlCommand Befehl(NpgsqlConnection conn, string sql, params object[] werte)
        {
            NpgsqlCommand cmd = new NpgsqlCommand(sql, conn);
            foreach (object wert in werte)
            {
                // Null values are bound as DBNull.Value, so they are written as SQL NULL.
                cmd.Parameters.Add(new NpgsqlParameter { Value = wert ?? DBNull.Value });
            }
            return cmd;
        }
    }
}
