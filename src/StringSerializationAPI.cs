using System;
using FullSerializer;

/// <summary>
/// Turns a value into JSON text and back through FullSerializer, so the direct converters serve their
/// engine types. Text that cannot be read, or a value that cannot be written, throws.
/// </summary>
public static class StringSerializationAPI
{
    private static readonly fsSerializer serializer = new fsSerializer();

    public static string Serialize(Type type, object value)
    {
        fsData data;
        serializer.TrySerialize(type, value, out data).AssertSuccess();
        return fsJsonPrinter.CompressedJson(data);
    }

    public static object Deserialize(Type type, string serializedState)
    {
        fsData data;
        fsJsonParser.Parse(serializedState, out data).AssertSuccess();

        // Starts from null so the serializer makes a new instance of the type.
        object deserialized = null;
        serializer.TryDeserialize(data, type, ref deserialized).AssertSuccess();
        return deserialized;
    }
}
