/*
 * Turns JSON-like text into DynOb, List<object>, string, float, Vector2 and Inctor2 values one
 * character at a time, and writes such values back to text. Each parser instance reads one value.
 * An object or list spawns a child parser for every key and element and forwards each character to
 * it until the child reports an end through ProcessResult. OnChildComplete then moves the child's
 * result into the parent's DynOb or list.
 */
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;
using System;
public class DynObParser
{

    /// <summary>
    /// A sentinel for a value with no text or for the bare token null, so that such entries can be
    /// left out of objects and lists.
    /// </summary>
    private class NULL 
    {
        
    }

    /// <summary>
    /// SPECIAL is the starting state and also covers bare tokens such as numbers and null. STRING
    /// is entered at the first quote.
    /// </summary>
    enum ParseStateEnum
    {
        OBJECT,
        LIST,
        STRING,
        SPECIAL
    };

    enum KeyValueEnum
    {
        NONE,
        KEY,
        VALUE
    };

    /// <summary>
    /// COMPLETED means the character ended this value without being consumed, so the parent must
    /// process it too. TERMINATED means it was this container's own closing bracket and was
    /// consumed.
    /// </summary>
    enum ProcessResult
    {
        NOT_COMPLETED,
        COMPLETED,
        TERMINATED
    }

    private ParseStateEnum type = ParseStateEnum.SPECIAL;
    private DynObParser child_parser;
    /// <summary>
    /// True between an opening and a closing quote, while braces, commas and colons are kept as
    /// text.
    /// </summary>
    private bool string_mode = false;
    /// <summary>
    /// Stays true until a quote or an ordinary character is seen, so an empty token becomes NULL
    /// while "" becomes an empty string.
    /// </summary>
    private bool is_value_null = true;
    private StringBuilder value_sb = new StringBuilder();
    private string value;
    private DynOb dynob;
    private List<object> list;
    private KeyValueEnum keyvalue_state;
    private string key;

    private ProcessResult FeedChar(char c)
    {
        if (child_parser != null)
        {
            // While a child exists it gets each character first, and only a COMPLETED result lets
            // the same character fall through to the switch. For example, in {"a":1} the child
            // reading 1 sees } and completes, 1 is stored, and then this parser handles } and
            // terminates.
            var result = child_parser.FeedChar(c);
            if (result != ProcessResult.NOT_COMPLETED)
            {
                OnChildComplete();
                child_parser = null;
                if (result == ProcessResult.TERMINATED)
                {
                    return ProcessResult.NOT_COMPLETED;
                }
            }
            else
            {
                return ProcessResult.NOT_COMPLETED;
            }
        }
        // Inside quotes the next quote always ends the string, and no escape sequences are read.
        if (string_mode)
        {
            if (c == '"')
            {
                string_mode = false;
            }
            else
            {
                value_sb.Append(c);
            }
            return ProcessResult.NOT_COMPLETED;
        }
        switch (c)
        {
            case '{':
                type = ParseStateEnum.OBJECT;
                dynob = new DynOb();
                keyvalue_state = KeyValueEnum.KEY;
                child_parser = new DynObParser();
                break;
            case '}':
                if (type == ParseStateEnum.STRING || type == ParseStateEnum.SPECIAL)
                {
                    return ProcessResult.COMPLETED;
                }
                else if (type == ParseStateEnum.OBJECT)
                {
                    return ProcessResult.TERMINATED;
                }
                
                break;
            case '[':
                type = ParseStateEnum.LIST;
                list = new List<object>();
                child_parser = new DynObParser();
                break;
            case ']':
                if (type == ParseStateEnum.STRING || type == ParseStateEnum.SPECIAL)
                {
                    return ProcessResult.COMPLETED;
                }
                else if (type == ParseStateEnum.OBJECT)
                {
                    return ProcessResult.COMPLETED;
                }
                else if (type == ParseStateEnum.LIST)
                {
                    return ProcessResult.TERMINATED;
                }
                break;
            case '"':
                type = ParseStateEnum.STRING;
                string_mode = true;
                is_value_null = false;
                value_sb.Clear();
                break;
            // In a container, a comma starts a child for the next element. In an object, that
            // child reads a key.
            case ',':
                if (type == ParseStateEnum.STRING || type == ParseStateEnum.SPECIAL)
                {
                    return ProcessResult.COMPLETED;
                }
                else if (type == ParseStateEnum.OBJECT)
                {
                    keyvalue_state = KeyValueEnum.KEY;
                    child_parser = new DynObParser();
                }
                else if (type == ParseStateEnum.LIST)
                {
                    child_parser = new DynObParser();
                }
                break;
            // By this point OnChildComplete has already stored the key child's text, so the colon
            // only starts the value child.
            case ':':
                if (type == ParseStateEnum.STRING || type == ParseStateEnum.SPECIAL)
                {
                    return ProcessResult.COMPLETED;
                }
                keyvalue_state = KeyValueEnum.VALUE;
                child_parser = new DynObParser();
                break;
            case '\n':

                break;
            case '\r':

                break;
            default:
                // Characters reaching a container are ignored. Only scalars collect them.
                if (type == ParseStateEnum.STRING || type == ParseStateEnum.SPECIAL)
                {
                    value_sb.Append(c);
                    is_value_null = false;
                }
                break;
        }
        return ProcessResult.NOT_COMPLETED;
    }

    private void OnChildComplete()
    {
        if (type == ParseStateEnum.OBJECT)
        {
            if (keyvalue_state == KeyValueEnum.KEY)
            {
                // Uses the child's raw text, whose quotes are already stripped. For {} this gives
                // an empty key that is never paired with a value.
                key = child_parser.value_sb.ToString();
            }
            else if (keyvalue_state == KeyValueEnum.VALUE)
            {
                // NULL values are not stored, so {"name":null} leaves no name key. A repeated key
                // keeps its first value.
                if (!(child_parser.GetObject() is NULL) && !dynob.dic_values.ContainsKey(key))
                {
                    dynob.dic_values.Add(key, child_parser.GetObject());
                }
            }
        }
        else if (type == ParseStateEnum.LIST)
        {
            // NULL is skipped, so in [] the only child, which saw no text, adds nothing, and
            // [1,null,2] yields two elements.
            if (child_parser.GetObject()!= null && 
                !(child_parser.GetObject() is NULL))
            {
                list.Add(child_parser.GetObject());
            }
        }
    }

    /// <summary>
    /// Runs once input ends, so that an unclosed object or list still stores the element its open
    /// child was reading. It recurses down the chain of open children.
    /// </summary>
    public void FeedEnd()
    {
        if (child_parser != null)
        {
            child_parser.FeedEnd();
            OnChildComplete();
        }
    }

    public object GetObject()
    {
        if (type == ParseStateEnum.OBJECT)
            return dynob;
        else if (type == ParseStateEnum.LIST)
            return list;
        else if (type == ParseStateEnum.STRING)
        {
            var str = value_sb.ToString();
            // A leading ^ marks a struct encoded by ToString. Other strings that start with ^ are
            // returned as plain text.
            if (str.Length > 0 && str[0] == '^')
            {
                if (str.StartsWith("^V"))
                {
                    // For "^V^1.5^-2", Substring(2) is "^1.5^-2" and Split gives "", "1.5" and
                    // "-2", so there are three parts with the numbers at indexes 1 and 2.
                    var arr = str.Substring(2).Split('^');
                    if (arr.Length == 3)
                    {
                        float x = float.Parse(arr[1], CultureInfo.InvariantCulture);
                        float y = float.Parse(arr[2], CultureInfo.InvariantCulture);
                        return new Vector2(x, y);
                    }
                    else
                    {
                        return Vector2.zero;
                    }
                }else if (str.StartsWith("^I"))
                {
                    var arr = str.Substring(2).Split('^');
                    if (arr.Length == 3)
                    {
                        int x = int.Parse(arr[1]);
                        int y = int.Parse(arr[2]);
                        return new Inctor2(x, y);
                    }
                    else
                    {
                        return Inctor2.Zero;
                    }
                }
            }
            return str;
            
        }
        else
        {
            // A scalar that never saw a character is NULL.
            if (is_value_null)
            {
                return new NULL();
            }
            var str = value_sb.ToString();
            if (str == "null")
            {
                return new NULL();
            }
            // A bare token other than null must be a number; float.Parse throws otherwise. Both
            // this and float ToString use the invariant culture.
            return float.Parse(str, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Returns as soon as the root reports an end, so text after a closing top-level bracket is
    /// ignored. A bare number or string ends only when input runs out; for "7" the result is 7f. A
    /// NULL root becomes an empty DynOb.
    /// </summary>
    public static object ParseValueString(string str)
    {
        int i = 0;

        DynObParser root_parser = new DynObParser();


        while(i < str.Length)
        {
            char c = str[i];
            var process_result = root_parser.FeedChar(c);
            if (process_result != ProcessResult.NOT_COMPLETED)
            {
                if (root_parser.GetObject() is NULL)
                {
                    return new DynOb();
                }
                return root_parser.GetObject();
            }
            i++;
        }

        root_parser.FeedEnd();

        if(root_parser.GetObject() is NULL)
        {
            return new DynOb();
        }
        return root_parser.GetObject();
    }

    /// <summary>
    /// Serialises recursively. Types are tested in this order, and anything unmatched becomes empty
    /// text.
    /// </summary>
    public static string ToString(object obj)
    {
        if (obj == null)
        {
            return "null";
        }
        else if (obj is string)
        {
            string str = (string)obj;
            return "\"" + str + "\"";
        }else if (obj is bool)
        {
            // DynOb.GetKey_Bool reads these back from the parsed string.
            bool val = (bool)obj;
            return "\"" + (val ? "TRUE" : "FALSE") + "\"";
        }else if (obj is float)
        {
            // The invariant culture keeps a dot as the decimal separator, matching float.Parse in
            // GetObject.
            return ((float)obj).ToString(CultureInfo.InvariantCulture);
        }else if (obj is int)
        {
            return ((int)obj).ToString();
        }
        else if (obj is Vector2)
        {
            Vector2 v = (Vector2)obj;

            // Gives, for example, "^V^1.5^-2", which GetObject decodes back into a Vector2.
            return "\"^V^" + v.x.ToString(CultureInfo.InvariantCulture) + "^" + v.y.ToString(CultureInfo.InvariantCulture) + "\"";
        }
        else if (obj is Inctor2)
        {
            Inctor2 v = (Inctor2)obj;

            return "\"^I^" + v.x.ToString() + "^" + v.y.ToString() + "\"";
        }
        else if (obj is DynOb)
        {
            return ((DynOb)obj).ToString();
        }
        else if (obj is Enum)
        {
            // An enum is written as its quoted name, so DynOb.GetKey_Enum parses it back by name.
            return "\"" + obj.ToString() + "\"";
        }
        else if (obj is List<object>)
        {
            // Other list types fall through to the empty result, so DynOb.SetKey<T> converts its
            // list first.
            var list = obj as List<object>;
            string str = "[";
            for (int i = 0; i < list.Count; i++)
            {
                str += ToString(list[i]);
                if (i != list.Count - 1)
                {
                    str += ",";
                }
            }
            str += "]";
            return str;
        }
        return "";
    }

    /// <summary>
    /// Parses and re-serialises sample inputs and logs each pair. The samples range from nested
    /// objects and lists to bare scalars, empty containers and null entries.
    /// </summary>
    public static void TestDynOb()
    {
        TestString(@"{
            ""VER"":1,

            ""TILES"":[{
                ""pos_x"":-6,
                ""pos_y"":-39,
                ""tex"":""G_MACH=W_MACHINE=""
                },{
                ""pos_x"":22,
                ""pos_y"":34,
                ""tex"":""G_MACH=W_MACHINE=""
                },{
                ""pos_x"":39,
                ""pos_y"":12,
                ""tex"":""G_MACH=W_MACHINE=""
                },{
                ""pos_x"":37,
                ""pos_y"":21,
                ""tex"":""G_MACH=W_MACHINE=""
                },{
                ""pos_x"":-26,
                ""pos_y"":-33,
                ""tex"":""G_MACH=W_MACHINE=""
                },{
                ""pos_x"":-29,
                ""pos_y"":-30,
                ""tex"":""G_MACH=W_MACHINE=""
                }],

            ""ACTORS"":[{
                ""name"":""D_HUM_drillingIron_NORM"",
                ""pos_x"":-17.99167,
                ""pos_y"":-3.934564
                },{
                ""name"":""D_HUM_drillingIron_NORM"",
                ""pos_x"":-7.911097,
                ""pos_y"":-20.96069
                }],

            ""POINTS"":[{
                ""name"":null,
                ""type"":""NODE_TYPE1"",
                ""pos_x"":11.06446,
                ""pos_y"":26.04447
                },{
                ""name"":null,
                ""type"":""NODE_TYPE1"",
                ""pos_x"":-16.10161,
                ""pos_y"":17.82947
                }]
                }");
        TestString(@"{
            ""glossary"": {
                ""title"": ""example glossary"",
                ""GlossDiv"": {
                    ""title"": ""S"",
            ""GlossList"": {
                ""GlossEntry"": {
                    ""ID"": ""SGML"",
                    ""SortAs"": ""SGML"",
                    ""GlossTerm"": ""Standard Generalized Markup Language"",
                    ""Acronym"": ""SGML"",
                    ""Abbrev"": ""ISO 8879:1986"",
                    ""GlossDef"": {
                        ""para"": ""A meta-markup language, used to create markup languages such as DocBook."",
                        ""GlossSeeAlso"": [""GML"", ""XML""] },
                    ""GlossSee"": ""markup""
                        }
                    }
                }
            }
        } 
        ");
        TestString(@"{
            ""quiz"": {
                ""sport"": {
                    ""q1"": {
                        ""question"": ""Which one is correct team name in NBA?"",
                        ""options"": [
                        ""New York Bulls"",
                        ""Los Angeles Kings"",
                        ""Golden State Warriros"",
                        ""Huston Rocket""
                            ],
                        ""answer"": ""Huston Rocket""
                    }
                },
                ""maths"": {
                    ""q1"": {
                        ""question"": ""5 + 7 = ?"",
                        ""options"": [
                        ""10"",
                        ""11"",
                        ""12"",
                        ""13""
                            ],
                        ""answer"": ""12""
                    },
                    ""q2"": {
                        ""question"": ""12 - 8 = ?"",
                        ""options"": [
                        ""1"",
                        ""2"",
                        ""3"",
                        ""4""
                            ],
                        ""answer"": ""4""
                    }
                }
            }
        }
        ");
        TestString("7");
        TestString("\"\"");
        TestString(@" ""Abc"" ");
        TestString(@"""Ab,c""");
        TestString(@"{}");
        TestString(@"{""a"":123}");
        TestString(@"{""a"":123,""b2"":""Jhon""}");
        TestString(@"{""a"":123," + " \"b2\":{}}");
        TestString("{\"a\":123, \"b2\":{\"name\":\"Peter\"}}");
        TestString(@"{""b2"":{""name"":""Peter""}, ""b3"":{""age"":12}}");
        TestString(@"[]");
        TestString(@"[7,7,7,7]");
        TestString(@"[""alice"",""beta""]");
        TestString(@"[""alice"",""beta"", 3,4,5]");
        TestString(@"[[[]]]");
        TestString(@"[[],[7,8,1]]");
        TestString(@"[[1,2], {""name"":""Alice""}]");
        TestString(@"{""names"":[1,2,3,4]}");
        TestString(@"{""names"":[[], ""abc""]}");
        // A bare null at the root comes out as an empty DynOb, printed as {}.
        TestString("null");
        TestString(@"[1,null,2]");
        TestString(@"{""name"":null, ""age"":12}");
    }
    public static void TestString(string str)
    {
        // Removing all whitespace, including inside quoted text, keeps spaces out of scalar
        // tokens, where the default branch of FeedChar would collect them.
        var str0 = System.Text.RegularExpressions.Regex.Replace(str, @"\s+", "");

        Debug.Log("SOURCE: " + str0);
        var out_str = System.Text.RegularExpressions.Regex.Replace(ToString(DynObParser.ParseValueString(str0)), @"\s+", "");
        Debug.Log("PARSE : " + out_str);
    }
}
