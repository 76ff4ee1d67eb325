/*
 * Loads CSV text into row objects of type T. Each row the parser passes on gets a fresh T, which
 * handles a comment row through ParseComment and any other row through ParseLine.
 */
using UnityEngine;

public class SDManager
{
    public static void LoadFile2<T>(string txt)
        where T : SDBase, new()
    {
        var parser = new CSV_Parser();
        parser.Callback_Line += delegate (string[] cells, int line_number, bool is_comment)
        {
            // A fresh instance per row means only static state carries over between rows.
            T item = new T();
            if (is_comment)
            {
                item.ParseComment(cells);
            }
            else
            {
                item.ParseLine(cells);
            }
        };

        parser.ParseFile(txt);
    }
}
