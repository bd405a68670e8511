/*
 * Stores a Unity Rect for FullSerializer by its four edges, xMin, yMin, xMax and yMax, rather than
 * by position and size. It restores the edges on read, adding the fsResult of each member into one
 * result.
 */
namespace FullSerializer.Internal.DirectConverters {
    using System;
    using FullSerializer;
    using UnityEngine;

    public class Rect_DirectConverter : fsDirectConverter<Rect> {
        protected override fsResult DoSerialize(Rect model, System.Collections.Generic.Dictionary<string, fsData> serialized) {
            var result = fsResult.Success;

            result += SerializeMember(serialized, "xMin", model.xMin);
            result += SerializeMember(serialized, "yMin", model.yMin);
            result += SerializeMember(serialized, "xMax", model.xMax);
            result += SerializeMember(serialized, "yMax", model.yMax);

            return result;
        }

        protected override fsResult DoDeserialize(System.Collections.Generic.Dictionary<string, fsData> data, ref Rect model) {
            var result = fsResult.Success;

            {
                // Edges are set in the order xMin, yMin, xMax, yMax. Setting xMin moves the left
                // edge and keeps xMax, so starting from the default zero rect, xMin 2 and then
                // xMax 10 give x 2 and width 8.
                float t_xMin = model.xMin;
                result += DeserializeMember(data, "xMin", out t_xMin);
                model.xMin = t_xMin;
            }
            {
                float t_yMin = model.yMin;
                result += DeserializeMember(data, "yMin", out t_yMin);
                model.yMin = t_yMin;
            }
            {
                float t_xMax = model.xMax;
                result += DeserializeMember(data, "xMax", out t_xMax);
                model.xMax = t_xMax;
            }
            {
                float t_yMax = model.yMax;
                result += DeserializeMember(data, "yMax", out t_yMax);
                model.yMax = t_yMax;
            }

            return result;
        }

        public override object CreateInstance(fsData data, System.Type storageType) {
            return default(Rect);
        }
    }
}
