/*
 * Deep-copies by serializing the object to JSON with Newtonsoft and reading it back as T, so only
 * what default serialization writes survives the copy. IsA is a plain type test.
 */
using System.Dynamic;
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions
{
    public static class ObjectExtentions
    {
        public static T DeepCopy<T>(this object obj)
        {
            if (obj == null)
            {
                // A null source returns default(T) without serializing.
                return default(T);
            }
            var jsonItem = JsonConvert.SerializeObject(obj);

            return JsonConvert.DeserializeObject<T>(jsonItem);
        }

        public static bool IsA<T>(object obj) => obj is T;
    }
}
