/*
 * Serializes a Unity Bounds struct for FullSerializer as center and size, and restores the same
 * two members on read, adding the fsResult of each member into one result.
 */
namespace FullSerializer.Internal.DirectConverters {
    using System;
    using FullSerializer;
    using UnityEngine;

    public class Bounds_DirectConverter : fsDirectConverter<Bounds> {
        protected override fsResult DoSerialize(Bounds model, System.Collections.Generic.Dictionary<string, fsData> serialized) {
            var result = fsResult.Success;

            result += SerializeMember(serialized, "center", model.center);
            result += SerializeMember(serialized, "size", model.size);

            return result;
        }

        protected override fsResult DoDeserialize(System.Collections.Generic.Dictionary<string, fsData> data, ref Bounds model) {
            var result = fsResult.Success;

            {
                // Bounds is a struct passed by ref, so setting center and size on model changes
                // the caller's value.
                Vector3 t_center = model.center;
                result += DeserializeMember(data, "center", out t_center);
                model.center = t_center;
            }
            {
                Vector3 t_size = model.size;
                result += DeserializeMember(data, "size", out t_size);
                model.size = t_size;
            }

            return result;
        }

        public override object CreateInstance(fsData data, System.Type storageType) {
            // A zeroed struct; DoDeserialize overwrites its center and size.
            return default(Bounds);
        }
    }
}
