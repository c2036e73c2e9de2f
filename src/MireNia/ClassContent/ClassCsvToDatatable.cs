/*
 * Loads a delimited text file into a DataTable through TextFieldParser. The first record gives the
 * column names, and each later record becomes a row with empty fields stored as null. The
 * delimiter is chosen from the path before any record is read.
 */
using Microsoft.VisualBasic.FileIO;
using System;
using System.Data;
using System.IO;
using System.Linq;

namespace MireNia.ClassContent
{
    public class ClassCsvToDatatable
    {

        #region Methodes

        /// <summary>
        /// Mit TextFieldParser
        /// csv to datatable
        /// </summary>
        /// <param name="csv_file_path">Datei Pfad</param>
        /// <returns></returns>
        public static DataTable GetDataTableFromFile(string csv_file_path)
        {
            DataTable csvData = new DataTable();
            try
            {
                using (Microsoft.VisualBasic.FileIO.TextFieldParser csvReader = new Microsoft.VisualBasic.FileIO.TextFieldParser(csv_file_path))
                {
                    string split_char = ",";
                    // Any path containing "language" switches to semicolons. For example,
                    // "data/language_de.csv" parses with ";" while "data/items.csv" keeps ",".
                    if (csv_file_path.Contains("language")) { split_char = ";"; }


                    csvReader.SetDelimiters(new string[] { split_char });
                    csvReader.HasFieldsEnclosedInQuotes = true;
                    //Read in Columns from CSV-File
                    string[] colFields = csvReader.ReadFields();
                    // An empty file gives null here, so the table gets no columns. Because
                    // EndOfData is then true, the table is returned empty.
                    foreach (string column in colFields ?? new string[0])
                    {
                        DataColumn datacolumn = new DataColumn(column);
                        datacolumn.AllowDBNull = true;
                        csvData.Columns.Add(datacolumn);
                    }

                    while (!csvReader.EndOfData)
                    {
                        string[] liste_csv_Data = csvReader.ReadFields();

                        for (int counter = 0; counter < liste_csv_Data.Length; counter++)
                        {
                            // Blank fields become null so the cell holds DBNull rather than an
                            // empty string.
                            if (liste_csv_Data[counter] == "")
                            {
                                liste_csv_Data[counter] = null;
                            }
                        }

                        // Fields map to columns by position. A record with more fields than header
                        // columns makes Rows.Add throw, while a shorter record leaves its trailing
                        // cells null.
                        csvData.Rows.Add(liste_csv_Data);
                    }
                    csvReader.Close();
                }
            }
            catch (Exception)
            {
                throw;
            }

            return csvData;

        }
        #endregion

    }
}
