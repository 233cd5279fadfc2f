/*
 * A dynamic object whose members all live in one dictionary: dynamic member reads and writes and
 * the object indexer share storage, so obj.name and obj["name"] reach the same entry. For a
 * missing key the indexer returns null, while a dynamic member read reports failure to the runtime
 * binder.
 */
using System.Collections.Generic;
using System.Dynamic;
using jalrofen.util.collections;

namespace jalrofen.util
{
    public class CustomDynamicObject : DynamicObject
    {
        public Dictionary<object, object> _values { get; } = new Dictionary<object, object>();

        public object[] asArray => _values.Values.toArray();

        // if you access an undeclared variable via [] it will read/write from internal storage

        public object this[object key]
        {
            get
            {
                if(_values.TryGetValue(key, out object result))
                {
                    return result;
                }
                return null;
            }

            set { _values[key] = value; }
        }

        public override bool TryGetMember(GetMemberBinder binder, out dynamic result)
        {
            // Returning false on an absent name makes a dynamic read like obj.missing throw rather
            // than yield null.
            return _values.TryGetValue(binder.Name, out result);
        }

        public override bool TrySetMember(SetMemberBinder binder, dynamic value)
        {
            _values[binder.Name] = value;

            return true;
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            return _values.Keys.map(a => a.ToString());
        }
    }
}
