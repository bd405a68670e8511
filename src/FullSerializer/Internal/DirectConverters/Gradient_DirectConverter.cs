/*
 * Serializes a Unity Gradient for FullSerializer as its alpha and colour key arrays, and restores
 * both arrays on read, adding the fsResult of each member into one result.
 */
namespace FullSerializer.Internal.DirectConverters {
    using System;
    using FullSerializer;
    using UnityEngine;

    public class Gradient_DirectConverter : fsDirectConverter<Gradient> {
        protected override fsResult DoSerialize(Gradient model, System.Collections.Generic.Dictionary<string, fsData> serialized) {
            var result = fsResult.Success;

            // alphaKeys is written before colorKeys; the read side looks each one up by name, so
            // the order does not matter.
            result += SerializeMember(serialized, "alphaKeys", model.alphaKeys);
            result += SerializeMember(serialized, "colorKeys", model.colorKeys);

            return result;
        }

        protected override fsResult DoDeserialize(System.Collections.Generic.Dictionary<string, fsData> data, ref Gradient model) {
            var result = fsResult.Success;

            {
                // Properties cannot be passed as out, so each array is read into a local and
                // assigned back whole.
                var t_alphaKeys = model.alphaKeys;
                result += DeserializeMember(data, "alphaKeys", out t_alphaKeys);
                model.alphaKeys = t_alphaKeys;
            }
            {
                var t_colorKeys = model.colorKeys;
                result += DeserializeMember(data, "colorKeys", out t_colorKeys);
                model.colorKeys = t_colorKeys;
            }

            return result;
        }

        public override object CreateInstance(fsData data, System.Type storageType) {
            // A new empty gradient for DoDeserialize to fill.
            return new Gradient();
        }
    }
}
