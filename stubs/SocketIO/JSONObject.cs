// Stand-in for the outside JSON library the socket layer uses (JSONObject): a JSON value tree that
// parses and writes real JSON, with only the members the game's files call.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.OBJECT;
    /// <summary>Children of an object or array; for an object, keys holds their names in the same order.</summary>
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();
    public string str;
    public double n;
    public bool b;

    public float f { get { return (float)n; } }
    public bool IsString { get { return type == Type.STRING; } }

    /// <summary>An empty object.</summary>
    public JSONObject() { }

    /// <summary>Parses JSON text.</summary>
    public JSONObject(string json) : this(JsonDocument.Parse(json).RootElement) { }

    JSONObject(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                foreach (JsonProperty p in e.EnumerateObject())
                    AddField(p.Name, new JSONObject(p.Value));
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                foreach (JsonElement item in e.EnumerateArray())
                    list.Add(new JSONObject(item));
                break;
            case JsonValueKind.String:
                type = Type.STRING;
                str = e.GetString();
                break;
            case JsonValueKind.Number:
                type = Type.NUMBER;
                n = e.GetDouble();
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                type = Type.BOOL;
                b = e.GetBoolean();
                break;
            default:
                type = Type.NULL;
                break;
        }
    }

    static JSONObject Value(string s)
    {
        return s == null ? new JSONObject { type = Type.NULL } : new JSONObject { type = Type.STRING, str = s };
    }

    static JSONObject Value(double d)
    {
        return new JSONObject { type = Type.NUMBER, n = d };
    }

    // AddField appends; SetField replaces the field of that name, or appends it.
    public void AddField(string name, JSONObject obj)
    {
        type = Type.OBJECT;
        keys.Add(name);
        list.Add(obj);
    }

    public void AddField(string name, string val) { AddField(name, Value(val)); }
    public void AddField(string name, double val) { AddField(name, Value(val)); }

    public void SetField(string name, JSONObject obj)
    {
        int i = keys.IndexOf(name);
        if (i < 0)
            AddField(name, obj);
        else
            list[i] = obj;
    }

    public void SetField(string name, string val) { SetField(name, Value(val)); }
    public void SetField(string name, double val) { SetField(name, Value(val)); }

    /// <summary>The first field of that name, or null.</summary>
    public JSONObject GetField(string name)
    {
        int i = keys.IndexOf(name);
        return i < 0 ? null : list[i];
    }

    /// <summary>Compact JSON.</summary>
    public override string ToString()
    {
        using MemoryStream stream = new MemoryStream();
        using (Utf8JsonWriter w = new Utf8JsonWriter(stream))
            Write(w);
        return Encoding.UTF8.GetString(stream.ToArray());
    }

    void Write(Utf8JsonWriter w)
    {
        switch (type)
        {
            case Type.OBJECT:
                w.WriteStartObject();
                for (int i = 0; i < list.Count; i++)
                {
                    w.WritePropertyName(keys[i]);
                    list[i].Write(w);
                }
                w.WriteEndObject();
                break;
            case Type.ARRAY:
                w.WriteStartArray();
                foreach (JSONObject item in list)
                    item.Write(w);
                w.WriteEndArray();
                break;
            case Type.STRING: w.WriteStringValue(str); break;
            case Type.NUMBER: w.WriteNumberValue(n); break;
            case Type.BOOL: w.WriteBooleanValue(b); break;
            default: w.WriteNullValue(); break;
        }
    }
}
