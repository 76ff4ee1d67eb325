/*
 * Splits CSV text into rows of cells and hands each row to Callback_Line along with a running row
 * index and a comment flag. ParseFile walks the text one character at a time, building the current
 * cell in a StringBuilder and the current row in line_cells. OnLineEnd delivers the finished row
 * and resets the shared row state. A double quote toggles a mode in which commas and newlines
 * become cell text, and any '#' marks the whole row as a comment.
 */
using System.Collections.Generic;
using System.Text;
using System;

public class CSV_Parser
{
    public const char char_sep = ',';
    public const char char_line = '\n';
    public const char char_line_ignore = '\r';
    public const char char_quota = '\"';
    public const char char_comment = '#';

    /// <summary>
    /// Cells of the row under construction, shared between ParseFile and OnLineEnd; OnLineEnd
    /// empties it after each row.
    /// </summary>
    List<string> line_cells = new List<string>();

    public Action<string[], int, bool> Callback_Line;

    /// <summary>
    /// Counts every row that is ended, including skipped ones, so the callback index matches the
    /// row's position in the text; ParseFile does not reset it.
    /// </summary>
    int line_count;

    public void ParseFile(string content_file)
    {
        line_cells.Clear();
        bool is_comment = false;

        int char_num = 0;
        bool inside_quota = false;     // 单元格内的逗号不作为分割符
        StringBuilder tstr = new StringBuilder();
        while (char_num < content_file.Length)
        {
            var t_char = content_file[char_num];

            switch (t_char)
            {
                // Carriage returns are dropped, so CRLF input behaves like LF input.
                case '\r':
                    char_num++;
                    continue;
                case ',':
                    if (inside_quota)
                    {
                        tstr.Append(t_char);
                    }
                    else
                    {
                        line_cells.Add(tstr.ToString());
                        tstr.Clear();
                    }
                    break;
                case '\n':
                    if (inside_quota)
                    {
                        tstr.Append(t_char);
                    }
                    else
                    {
                        line_cells.Add(tstr.ToString());
                        tstr.Clear();
                        OnLineEnd(is_comment);
                        is_comment = false;
                    }
                    break;
                // The quote character itself is not kept; e.g. "a,b" yields the single cell a,b.
                case '\"':
                    inside_quota = !inside_quota;
                    break;
                // A '#' is kept as text only once a cell of this row has been completed; inside
                // the first cell it is dropped. Either way the row is flagged as a comment.
                case '#':       // comment line
                    is_comment = true;
                    if (line_cells.Count > 0)
                    {
                        tstr.Append(t_char);
                    }
                    break;
                default:
                    tstr.Append(t_char);
                    break;
            }
            char_num++;
        }

        // Text without a trailing newline still delivers its last row; text ending in a newline
        // has both empty here, so no extra row is sent.
        if (tstr.Length > 0 || line_cells.Count > 0)
        {
            line_cells.Add(tstr.ToString());
            tstr.Clear();
            OnLineEnd(is_comment);
        }
    }

    public void OnLineEnd(bool is_comment)
    {
        // Rows whose first cell is empty, such as blank lines, are not passed on, but they still
        // advance line_count.
        if(line_cells.Count > 0 && line_cells[0].Length > 0)
        {
            if (Callback_Line != null)
                Callback_Line(line_cells.ToArray(), line_count, is_comment);
        }
        line_cells.Clear();
        line_count++;
    }
}
