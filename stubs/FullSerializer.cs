// Stand-in for the FullSerializer library (no plug-in here): JSON values, results, direct converters, a
// serializer that uses the converters of the loaded assemblies and public members otherwise, and JSON text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    public enum fsDataType { Null, Boolean, Int64, Double, String, Array, Object }

    /// <summary>A JSON value: null, bool, integer, double, string, list or dictionary.</summary>
    public sealed class fsData
    {
        private readonly object value;
        public fsDataType Type { get; private set; }

        public fsData() { Type = fsDataType.Null; }
        public fsData(bool b) { value = b; Type = fsDataType.Boolean; }
        public fsData(long i) { value = i; Type = fsDataType.Int64; }
        public fsData(double d) { value = d; Type = fsDataType.Double; }
        public fsData(string s) { value = s; Type = s == null ? fsDataType.Null : fsDataType.String; }
        public fsData(List<fsData> list) { value = list; Type = fsDataType.Array; }
        public fsData(Dictionary<string, fsData> dict) { value = dict; Type = fsDataType.Object; }

        public static fsData Null { get { return new fsData(); } }
        public static fsData CreateList() { return new fsData(new List<fsData>()); }
        public static fsData CreateDictionary() { return new fsData(new Dictionary<string, fsData>()); }

        public bool IsNull { get { return Type == fsDataType.Null; } }
        public bool IsBool { get { return Type == fsDataType.Boolean; } }
        public bool IsInt64 { get { return Type == fsDataType.Int64; } }
        public bool IsDouble { get { return Type == fsDataType.Double; } }
        public bool IsString { get { return Type == fsDataType.String; } }
        public bool IsList { get { return Type == fsDataType.Array; } }
        public bool IsDictionary { get { return Type == fsDataType.Object; } }

        public bool AsBool { get { return (bool)value; } }
        /// <summary>
        /// AsInt64 truncates a Double here (2.9 gives 2, -2.9 gives -2), whereas FullSerializer's
        /// fsData throws InvalidCastException unless the value is held as Int64.
        /// </summary>
        public long AsInt64 { get { return IsDouble ? (long)(double)value : (long)value; } }
        /// <summary>
        /// AsDouble converts an Int64 and parses a String here (the string "1.5" gives 1.5),
        /// whereas FullSerializer's fsData throws InvalidCastException unless the value is held as
        /// a double.
        /// </summary>
        public double AsDouble { get { return IsInt64 ? (long)value : IsString ? double.Parse((string)value, CultureInfo.InvariantCulture) : (double)value; } }
        public string AsString { get { return (string)value; } }
        public List<fsData> AsList { get { return (List<fsData>)value; } }
        public Dictionary<string, fsData> AsDictionary { get { return (Dictionary<string, fsData>)value; } }

        public override string ToString() { return fsJsonPrinter.CompressedJson(this); }
    }

    /// <summary>Success or failure with messages; results combine with +, and one failure fails the sum.</summary>
    public struct fsResult
    {
        private bool failed;
        private List<string> messages;

        public static fsResult Success { get { return new fsResult(); } }
        public static fsResult Fail(string message) { return new fsResult { failed = true, messages = new List<string> { message } }; }

        public bool Succeeded { get { return !failed; } }
        public bool Failed { get { return failed; } }
        public IEnumerable<string> RawMessages { get { return messages ?? new List<string>(); } }
        public string FormattedMessages { get { return string.Join(",\n", RawMessages); } }

        public static fsResult operator +(fsResult a, fsResult b)
        {
            return new fsResult { failed = a.failed || b.failed, messages = a.RawMessages.Concat(b.RawMessages).ToList() };
        }

        public fsResult AssertSuccess()
        {
            // FullSerializer throws a plain Exception that carries only the formatted messages;
            // this stub throws InvalidOperationException with a "FullSerializer: " prefix.
            if (failed) throw new InvalidOperationException("FullSerializer: " + FormattedMessages);
            return this;
        }
    }

    /// <summary>The untyped side of a direct converter, which the serializer calls.</summary>
    public abstract class fsDirectConverter
    {
        public fsSerializer Serializer { get; internal set; }
        public abstract Type ModelType { get; }
        public abstract fsResult TrySerialize(object instance, out fsData serialized, Type storageType);
        public abstract fsResult TryDeserialize(fsData data, ref object instance, Type storageType);
        public virtual object CreateInstance(fsData data, Type storageType) { return Activator.CreateInstance(storageType, true); }
    }

    /// <summary>Serialises a T as a dictionary of named members; the serializer finds it by its T.</summary>
    public abstract class fsDirectConverter<T> : fsDirectConverter
    {
        public override Type ModelType { get { return typeof(T); } }
        protected abstract fsResult DoSerialize(T model, Dictionary<string, fsData> serialized);
        protected abstract fsResult DoDeserialize(Dictionary<string, fsData> data, ref T model);

        public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            var dict = new Dictionary<string, fsData>();
            var result = DoSerialize((T)instance, dict);
            serialized = new fsData(dict);
            return result;
        }

        public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
        {
            if (!data.IsDictionary) return fsResult.Fail(typeof(T).Name + " expects a JSON object, got " + data.Type);
            var model = (T)instance;  // unboxes a struct; the filled copy is boxed again below
            var result = DoDeserialize(data.AsDictionary, ref model);
            instance = model;
            return result;
        }

        protected fsResult SerializeMember<TMember>(Dictionary<string, fsData> data, string name, TMember value)
        {
            fsData member;
            var result = Serializer.TrySerialize(typeof(TMember), value, out member);
            if (result.Succeeded) data[name] = member;
            return result;
        }

        protected fsResult DeserializeMember<TMember>(Dictionary<string, fsData> data, string name, out TMember value)
        {
            fsData member;
            value = default(TMember);
            if (!data.TryGetValue(name, out member)) return fsResult.Fail("Unable to find member \"" + name + "\"");
            object storage = null;
            var result = Serializer.TryDeserialize(member, typeof(TMember), ref storage);
            if (storage != null) value = (TMember)storage;
            return result;
        }
    }

    /// <summary>Turns objects to fsData and back: direct converters first, then primitives, enums (by name),
    /// arrays, lists, and the public fields and settable properties of other classes and structs.</summary>
    public class fsSerializer
    {
        private static readonly object scanLock = new object();
        private static Dictionary<Type, Type> converterTypes;
        private readonly Dictionary<Type, fsDirectConverter> converters = new Dictionary<Type, fsDirectConverter>();

        /// <summary>The value's own type decides how it is written; storageType is kept for the callers.</summary>
        public fsResult TrySerialize(Type storageType, object instance, out fsData data)
        {
            // Here storageType is ignored. FullSerializer compares it with the instance's runtime
            // type and adds a "$type" entry when they differ, and it writes "$id" and "$ref"
            // entries for shared references; this stub writes none of these.
            try { data = Serialize(instance); return fsResult.Success; }
            catch (Exception e) { data = fsData.Null; return fsResult.Fail(e.Message); }
        }

        public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
        {
            // No "$type" entry is honoured here, so the value is always built as storageType (or
            // by its converter). FullSerializer would build the derived type that such an entry
            // names.
            try { result = Deserialize(data, storageType, result); return fsResult.Success; }
            catch (Exception e) { return fsResult.Fail(e.Message); }
        }

        private fsData Serialize(object instance)
        {
            if (instance == null) return fsData.Null;
            var type = instance.GetType();
            var converter = GetConverter(type);
            if (converter != null)
            {
                fsData data;
                Check(converter.TrySerialize(instance, out data, type));
                return data;
            }
            if (instance is bool) return new fsData((bool)instance);
            if (instance is string) return new fsData((string)instance);
            if (type.IsEnum) return new fsData(instance.ToString());
            if (instance is float || instance is double || instance is decimal)
            {
                // A float goes by its shortest text, so 0.1f is written 0.1 rather than 0.100000001490116.
                double d = instance is float ? double.Parse(((float)instance).ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) : Convert.ToDouble(instance, CultureInfo.InvariantCulture);
                return new fsData(d);
            }
            if (type.IsPrimitive) return new fsData(Convert.ToInt64(instance, CultureInfo.InvariantCulture));
            if (instance is IEnumerable && (type.IsArray || instance is IList))
                return new fsData(((IEnumerable)instance).Cast<object>().Select(Serialize).ToList());
            var dict = new Dictionary<string, fsData>();
            if (instance is IDictionary)
            {
                // Keys are written as text and read back into the key type (numbers, enums, strings).
                foreach (DictionaryEntry entry in (IDictionary)instance) dict[Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = Serialize(entry.Value);
                return new fsData(dict);
            }
            foreach (var field in Fields(type)) dict[field.Name] = Serialize(field.GetValue(instance));
            foreach (var prop in Properties(type)) dict[prop.Name] = Serialize(prop.GetValue(instance, null));
            return new fsData(dict);
        }

        private object Deserialize(fsData data, Type type, object existing)
        {
            if (data == null || data.IsNull) return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            type = Nullable.GetUnderlyingType(type) ?? type;
            var converter = GetConverter(type);
            if (converter != null)
            {
                object instance = existing ?? converter.CreateInstance(data, type);
                Check(converter.TryDeserialize(data, ref instance, type));
                return instance;
            }
            if (type == typeof(object)) return Natural(data);
            if (type == typeof(string)) return data.IsString ? data.AsString : Natural(data).ToString();
            if (type == typeof(bool)) return data.AsBool;
            if (type.IsEnum) return data.IsString ? Enum.Parse(type, data.AsString) : Enum.ToObject(type, data.AsInt64);
            if (type == typeof(float) || type == typeof(double) || type == typeof(decimal)) return Convert.ChangeType(data.AsDouble, type, CultureInfo.InvariantCulture);
            if (type.IsPrimitive) return Convert.ChangeType(data.IsInt64 ? data.AsInt64 : (object)data.AsDouble, type, CultureInfo.InvariantCulture);
            if (type.IsArray)
            {
                var items = data.AsList;
                var element = type.GetElementType();
                var array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(Deserialize(items[i], element, null), i);
                return array;
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                var element = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in data.AsList) list.Add(Deserialize(item, element, null));
                return list;
            }
            if (!data.IsDictionary) throw new FormatException(type.Name + " expects a JSON object, got " + data.Type);
            if (typeof(IDictionary).IsAssignableFrom(type))
            {
                var arguments = type.IsGenericType ? type.GetGenericArguments() : new[] { typeof(string), typeof(object) };
                var dictionary = (IDictionary)Activator.CreateInstance(type);
                foreach (var pair in data.AsDictionary) dictionary[Deserialize(new fsData(pair.Key), arguments[0], null)] = Deserialize(pair.Value, arguments[1], null);
                return dictionary;
            }
            // A struct is filled inside its box, so the members set by reflection stay in the returned value.
            object result = existing ?? Activator.CreateInstance(type, true);
            var members = data.AsDictionary;
            fsData value;
            foreach (var field in Fields(type))
                if (members.TryGetValue(field.Name, out value)) field.SetValue(result, Deserialize(value, field.FieldType, null));
            foreach (var prop in Properties(type))
                if (members.TryGetValue(prop.Name, out value)) prop.SetValue(result, Deserialize(value, prop.PropertyType, null), null);
            return result;
        }

        private static void Check(fsResult result)
        {
            if (result.Failed) throw new FormatException(result.FormattedMessages);
        }

        private static object Natural(fsData data)
        {
            switch (data.Type)
            {
                case fsDataType.Boolean: return data.AsBool;
                case fsDataType.Int64: return data.AsInt64;
                case fsDataType.Double: return data.AsDouble;
                case fsDataType.String: return data.AsString;
                case fsDataType.Array: return data.AsList.Select(Natural).ToList();
                case fsDataType.Object: return data.AsDictionary.ToDictionary(p => p.Key, p => Natural(p.Value));
                default: return null;
            }
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            return type.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false));
        }

        private static IEnumerable<PropertyInfo> Properties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0 && p.GetGetMethod() != null && p.GetSetMethod() != null);
        }

        private fsDirectConverter GetConverter(Type type)
        {
            fsDirectConverter converter;
            if (converters.TryGetValue(type, out converter)) return converter;
            Type converterType;
            lock (scanLock)
            {
                if (converterTypes == null)
                {
                    // Scanned once; assemblies loaded later (the game's, on first use) are added as they load.
                    converterTypes = new Dictionary<Type, Type>();
                    AppDomain.CurrentDomain.AssemblyLoad += (s, e) => { lock (scanLock) Scan(e.LoadedAssembly); };
                    foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()) Scan(assembly);
                }
                converterTypes.TryGetValue(type, out converterType);
            }
            // Only found converters are kept, so a converter whose assembly loads later is still found.
            if (converterType == null) return null;
            converter = (fsDirectConverter)Activator.CreateInstance(converterType);
            converter.Serializer = this;
            converters[type] = converter;
            return converter;
        }

        private static void Scan(Assembly assembly)
        {
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            catch (Exception) { return; }
            foreach (var t in types)
            {
                if (t.IsAbstract || t.IsGenericTypeDefinition || !typeof(fsDirectConverter).IsAssignableFrom(t)) continue;
                for (var b = t.BaseType; b != null; b = b.BaseType)
                    if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(fsDirectConverter<>)) { converterTypes[b.GetGenericArguments()[0]] = t; break; }
            }
        }
    }

    /// <summary>Writes fsData as JSON text with no spaces, through Newtonsoft.Json. Non-finite numbers are
    /// written as strings ("NaN", "Infinity"), which read back into float and double members.</summary>
    public static class fsJsonPrinter
    {
        public static string CompressedJson(fsData data)
        {
            return ToToken(data).ToString(Formatting.None);
        }

        private static JToken ToToken(fsData data)
        {
            switch (data.Type)
            {
                case fsDataType.Boolean: return new JValue(data.AsBool);
                case fsDataType.Int64: return new JValue(data.AsInt64);
                case fsDataType.Double:
                    var d = data.AsDouble;
                    return double.IsNaN(d) || double.IsInfinity(d) ? new JValue(d.ToString(CultureInfo.InvariantCulture)) : new JValue(d);
                case fsDataType.String: return new JValue(data.AsString);
                case fsDataType.Array: return new JArray(data.AsList.Select(ToToken));
                case fsDataType.Object: return new JObject(data.AsDictionary.Select(p => new JProperty(p.Key, ToToken(p.Value))));
                default: return JValue.CreateNull();
            }
        }
    }

    /// <summary>Reads JSON text into fsData through Newtonsoft.Json; integers become Int64, other numbers
    /// Double, and strings stay strings (no date guessing).</summary>
    public static class fsJsonParser
    {
        public static fsResult Parse(string input, out fsData data)
        {
            data = fsData.Null;
            if (string.IsNullOrEmpty(input)) return fsResult.Fail("No JSON input");
            try
            {
                using (var reader = new JsonTextReader(new StringReader(input)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
                {
                    var token = JToken.ReadFrom(reader);
                    if (reader.Read()) return fsResult.Fail("Unexpected text after the JSON value at " + reader.LinePosition);
                    data = FromToken(token);
                }
                return fsResult.Success;
            }
            catch (Exception e) { return fsResult.Fail(e.Message); }
        }

        private static fsData FromToken(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object: return new fsData(((JObject)token).Properties().ToDictionary(p => p.Name, p => FromToken(p.Value)));
                case JTokenType.Array: return new fsData(token.Select(FromToken).ToList());
                case JTokenType.Integer:
                    var value = ((JValue)token).Value;
                    return value is long ? new fsData((long)value) : new fsData((double)token);
                case JTokenType.Float: return new fsData((double)token);
                case JTokenType.String: return new fsData((string)token);
                case JTokenType.Boolean: return new fsData((bool)token);
                case JTokenType.Null: return fsData.Null;
                default: throw new JsonReaderException("Unsupported JSON token " + token.Type);
            }
        }
    }
}
