// Stands in for ExitGames.Client.Photon.Hashtable: the property table of Photon rooms and players.
using System.Collections.Generic;
using System.Text;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// A dictionary of object keys and values. Reading a missing key gives null instead of throwing.
    /// Values that cross the wire: string, bool, int, float (and the other types of PhotonWire).
    /// </summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                return TryGetValue(key, out value) ? value : null;
            }
            set
            {
                base[key] = value;
            }
        }

        /// <summary>
        /// Merges the changes in: a null value removes the key, anything else sets it.
        /// </summary>
        internal void Merge(Hashtable changes)
        {
            if (changes == null)
            {
                return;
            }
            foreach (KeyValuePair<object, object> pair in changes)
            {
                if (pair.Key == null)
                {
                    continue;
                }
                if (pair.Value == null)
                {
                    Remove(pair.Key);
                }
                else
                {
                    base[pair.Key] = pair.Value;
                }
            }
        }

        public override string ToString()
        {
            StringBuilder text = new StringBuilder("{");
            bool first = true;
            foreach (KeyValuePair<object, object> pair in this)
            {
                if (!first)
                {
                    text.Append(", ");
                }
                first = false;
                text.Append(pair.Key).Append('=').Append(pair.Value);
            }
            return text.Append('}').ToString();
        }
    }
}
