// Stand-in for UnityEngine.JsonUtility (Unity engine): ToJson writes an object's serialized fields, as Resources reads .asset files.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(w, obj, 0);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        static void WriteObject(Utf8JsonWriter w, object o, int depth)
        {
            w.WriteStartObject();
            var types = new System.Collections.Generic.List<Type>();
            for (var t = o.GetType(); t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) types.Insert(0, t);
            foreach (var t in types)
                foreach (var f in ObjectOps.Fields(t))
                {
                    if (!ObjectOps.Serialized(f) || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() != typeof(System.Collections.Generic.List<>)) continue;
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(o), f.FieldType, depth);
                }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t)) { w.WriteStartObject(); w.WriteNumber("instanceID", v is Object uo && uo ? uo.GetInstanceID() : 0); w.WriteEndObject(); return; }
            if (t == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
            if (t == typeof(bool)) { w.WriteBooleanValue((bool)v); return; }
            if (t.IsEnum) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
            if (t == typeof(float)) { w.WriteNumberValue((float)v); return; }
            if (t == typeof(double)) { w.WriteNumberValue((double)v); return; }
            if (t.IsPrimitive) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
            if (v is IList list)
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                w.WriteStartArray();
                foreach (var x in list) WriteValue(w, x, et, depth + 1);
                w.WriteEndArray();
                return;
            }
            // A null nested object is written as null here; Unity's serializer writes a default
            // instance of the class instead.
            if (v == null || depth > 10) { w.WriteNullValue(); return; }
            WriteObject(w, v, depth + 1);
        }
    }
}
