/*
 * Typed list of desktop plugins built on CollectionBase, whose inner List does the storage while
 * these methods cast to and from GeneralPluginSDK. Both AddRange overloads and the copying
 * constructors funnel through Add. The nested enumerator wraps the base enumerator so that foreach
 * yields GeneralPluginSDK directly.
 */
using System;
using System.Collections.Generic;
using WareForms;
using Hydrobase;
using System.Data.OleDb;

namespace HydrobaseSDK
{
   public class PluginCollection : System.Collections.CollectionBase
    {

        public PluginCollection() { }

        public PluginCollection(PluginCollection value)
        {
            this.AddRange(value);
        }

        public PluginCollection(GeneralPluginSDK[] value)
        {
            this.AddRange(value);
        }

        public GeneralPluginSDK this[int index]
        {
            // Read-only indexer; an index outside 0..Count-1 makes the inner list throw
            // ArgumentOutOfRangeException.
            get { return ((GeneralPluginSDK)(this.List[index])); }
           
        }

        public int Add(GeneralPluginSDK value)
        {
            // Returns the position the plugin landed at, e.g. 2 when two were already stored;
            // duplicates are kept, while CollectionBase rejects null with ArgumentNullException.
            return (this.List.Add(value));
        }

        public void AddRange(GeneralPluginSDK[] value)
        {
            for (int i = 0; (i < value.Length); i = (i + 1))
            {
                this.Add(value[i]);
            }
        }

        public void AddRange(PluginCollection value)
        {
            for (int i = 0; (i < value.Count); i = (i + 1))
            {
                // Reads the source through its List and casts, so an item that is not a
                // GeneralPluginSDK throws here.
                this.Add((GeneralPluginSDK)value.List[i]);
            }
        }

        public bool Contains(GeneralPluginSDK value)
        {
            return this.List.Contains(value);
        }

        public void CopyTo(GeneralPluginSDK[] array, int index)
        {
            this.List.CopyTo(array, index);
        }

        public GeneralPluginSDK[] ToArray()
        {
            // Sized from Count, so an empty collection yields an empty array rather than null.
            GeneralPluginSDK[] array = new GeneralPluginSDK[this.Count];
            this.CopyTo(array, 0);
            return array;
        }

        public int IndexOf(GeneralPluginSDK value)
        {
            // Returns -1 when the plugin is absent.
            return (this.List.IndexOf(value));
        }

        public void Insert(int index, GeneralPluginSDK value)
        {
            this.List.Insert(index, value);
        }

        public void Remove(GeneralPluginSDK value)
        {
            // CollectionBase throws ArgumentException when the plugin is not present; otherwise
            // only the first match is removed.
            this.List.Remove(value);
        }

        /// <summary>
        /// Hides the base GetEnumerator, so foreach over a PluginCollection picks up the typed
        /// enumerator below.
        /// </summary>
        public new PluginCollectionEnumerator GetEnumerator()
        {
            return new PluginCollectionEnumerator(this);
        }

        public class PluginCollectionEnumerator : System.Collections.IEnumerator
        {

            private System.Collections.IEnumerator _enumerator;

            private System.Collections.IEnumerable _temp;

            public PluginCollectionEnumerator(PluginCollection mappings)
            {
                // The cast selects the inherited IEnumerable.GetEnumerator, because calling the
                // public one hidden by new would come straight back to this constructor.
                this._temp = ((System.Collections.IEnumerable)(mappings));
                this._enumerator = this._temp.GetEnumerator();
            }

            public GeneralPluginSDK Current
            {
                // Before the first MoveNext or after the last item, the inner enumerator throws
                // InvalidOperationException.
                get { return (GeneralPluginSDK)_enumerator.Current; }
            }

            object System.Collections.IEnumerator.Current
            {
                get { return _enumerator.Current; }
            }

            public bool MoveNext()
            {
                return _enumerator.MoveNext();
            }

            bool System.Collections.IEnumerator.MoveNext()
            {
                return _enumerator.MoveNext();
            }

            public void Reset()
            {
                _enumerator.Reset();
            }

            void System.Collections.IEnumerator.Reset()
            {
                _enumerator.Reset();
            }
        }
    }
}
