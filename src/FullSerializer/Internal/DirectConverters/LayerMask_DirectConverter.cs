/*
 * Stores a Unity LayerMask for FullSerializer as its single integer value member and restores it
 * on read. CreateInstance gives default(LayerMask), a zero mask, which DoDeserialize then fills.
 */
namespace FullSerializer.Internal.DirectConverters {
    using System;
    using FullSerializer;
    using UnityEngine;

    public class LayerMask_DirectConverter : fsDirectConverter<LayerMask> {
        protected override fsResult DoSerialize(LayerMask model, System.Collections.Generic.Dictionary<string, fsData> serialized) {
            var result = fsResult.Success;

            result += SerializeMember(serialized, "value", model.value);

            return result;
        }

        protected override fsResult DoDeserialize(System.Collections.Generic.Dictionary<string, fsData> data, ref LayerMask model) {
            var result = fsResult.Success;

            {
                // value is the bit mask with one bit per layer, e.g. layers 0 and 3 give 9.
                var t_value = model.value;
                result += DeserializeMember(data, "value", out t_value);
                model.value = t_value;
            }

            return result;
        }

        public override object CreateInstance(fsData data, System.Type storageType) {
            return default(LayerMask);
        }
    }
}
