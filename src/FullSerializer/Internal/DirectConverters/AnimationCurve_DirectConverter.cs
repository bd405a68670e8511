/*
 * Serializes a Unity AnimationCurve for FullSerializer as three members, keys, preWrapMode and
 * postWrapMode, and reads them back into the model under the same names. The fsResult of every
 * member is added into one result, so all three members are still processed when one of them
 * fails.
 */
namespace FullSerializer.Internal.DirectConverters {
    using System;
    using FullSerializer;
    using UnityEngine;

    public class AnimationCurve_DirectConverter : fsDirectConverter<AnimationCurve> {
        protected override fsResult DoSerialize(AnimationCurve model, System.Collections.Generic.Dictionary<string, fsData> serialized) {
            var result = fsResult.Success;

            result += SerializeMember(serialized, "keys", model.keys);
            result += SerializeMember(serialized, "preWrapMode", model.preWrapMode);
            result += SerializeMember(serialized, "postWrapMode", model.postWrapMode);

            return result;
        }

        protected override fsResult DoDeserialize(System.Collections.Generic.Dictionary<string, fsData> data, ref AnimationCurve model) {
            var result = fsResult.Success;

            {
                // A property cannot be passed as an out argument, so each value goes through a
                // local: the out call replaces the starting value, and the local is then written
                // back through the property.
                var t_keys = model.keys;
                result += DeserializeMember(data, "keys", out t_keys);
                model.keys = t_keys;
            }

            {
                var t_preWrapMode = model.preWrapMode;
                result += DeserializeMember(data, "preWrapMode", out t_preWrapMode);
                model.preWrapMode = t_preWrapMode;
            }

            {
                var t_postWrapMode = model.postWrapMode;
                result += DeserializeMember(data, "postWrapMode", out t_postWrapMode);
                model.postWrapMode = t_postWrapMode;
            }

            return result;
        }

        public override object CreateInstance(fsData data, System.Type storageType) {
            // A fresh empty curve, which DoDeserialize then fills.
            return new AnimationCurve();
        }
    }
}
