using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CSVReader
{
    /// <summary>
    /// Returns rows of fields. Quotes group commas and newlines; a doubled quote inside quotes
    /// becomes one quote; carriage returns are dropped everywhere.
    /// </summary>
    public static List<List<string>> Parse(string file_contents)
    {
        List<List<string>> rows = new List<List<string>>();

        int end = file_contents.Length;
        int pos = 0;

        List<string> current_row = new List<string>();
        StringBuilder current_field = new StringBuilder("");
        bool in_quote = false;

        while (pos < end)
        {
            char c = file_contents[pos++];
            switch (c)
            {
                case '"':
                    // A quote outside quotes only opens quoting and adds no character, even
                    // mid-field.
                    if (!in_quote)
                    {
                        in_quote = true;
                        break;
                    }

                    // Peek at next char.
                    if (pos == end)
                    {
                        // END OF FILE
                        in_quote = false; //Force end
                        goto case '\n';//Jump to end of row
                    }

                    if (file_contents[pos] == '"')
                    {
                        // This is an escaped double quote.  Append a double quote to the
                        // field, and advance both this and next char.
                        current_field.Append("\"");
                        pos++;
                        break;
                    }

                    // This is just a double quote ending the quoted string.
                    in_quote = false;
                    break;
                case '\n':
                case ',':
                    if (in_quote)
                    {
                        current_field.Append(c);
                        break;
                    }

                    current_row.Add(current_field.ToString());
                    current_field.Length = 0;

                    // A comma mid-file only ends the field. A newline, or a comma as the last
                    // character, also ends the row.
                    if (c != '\n' && pos != end)
                        break;

                    // End of row
                    if (pos == end && c == ',')
                    {
                        // A comma at the end of the file leaves a trailing empty field.
                        current_row.Add("");
                    }

                    rows.Add(current_row);
                    current_row = new List<string>();
                    break;
                case '\r':
                    // Do nothing
                    break;
                default:
                    // Normal Character - Just add to current field..
                    current_field.Append(c);
                    break;
            }
        }

        // Keep the last row when the file doesn't end with a line break
        if (current_field.Length > 0 || current_row.Count > 0)
        {
            current_row.Add(current_field.ToString());
            rows.Add(current_row);
        }

        return rows;
    }

}
