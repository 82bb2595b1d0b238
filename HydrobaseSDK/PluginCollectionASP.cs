/*
 * A second CollectionBase list whose typed members take and return GeneralPluginSDK, the desktop
 * plugin base, just as PluginCollection does. Storage lives in the inherited List. AddRange and
 * the copying constructors all go through Add. A nested enumerator casts each item as foreach
 * walks it.
 */
using System;
using System.Collections.Generic;
using WareForms;
using Hydrobase;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace HydrobaseSDK
{
/// <summary>
/// Summary description for PluginCollectionASP
/// </summary>
    
   public class PluginCollectionASP : System.Collections.CollectionBase
    {

        public PluginCollectionASP() { }

        public PluginCollectionASP(PluginCollectionASP value)
        {
            this.AddRange(value);
        }

        public PluginCollectionASP(GeneralPluginSDK[] value)
        {
            this.AddRange(value);
        }

        public GeneralPluginSDK this[int index]
        {
            // Has no setter; out-of-range indexes throw ArgumentOutOfRangeException from the inner
            // list.
            get { return ((GeneralPluginSDK)(this.List[index])); }
           
        }

        public int Add(GeneralPluginSDK value)
        {
            // Gives back the index of the stored item, e.g. 0 for the first; duplicates are
            // allowed and null is refused by CollectionBase.
            return (this.List.Add(value));
        }

        public void AddRange(GeneralPluginSDK[] value)
        {
            for (int i = 0; (i < value.Length); i = (i + 1))
            {
                this.Add(value[i]);
            }
        }

        public void AddRange(PluginCollectionASP value)
        {
            for (int i = 0; (i < value.Count); i = (i + 1))
            {
                // Each item of the source is cast on the way in, so a foreign object in its List
                // raises InvalidCastException.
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
            GeneralPluginSDK[] array = new GeneralPluginSDK[this.Count];
            // Copies from index 0 into an array of exactly Count slots; an empty collection
            // returns a zero-length array.
            this.CopyTo(array, 0);
            return array;
        }

        public int IndexOf(GeneralPluginSDK value)
        {
            // -1 means the plugin is not held.
            return (this.List.IndexOf(value));
        }

        public void Insert(int index, GeneralPluginSDK value)
        {
            this.List.Insert(index, value);
        }

        public void Remove(GeneralPluginSDK value)
        {
            // Throws ArgumentException if the plugin is not held, and drops only its first
            // occurrence otherwise.
            this.List.Remove(value);
        }

        /// <summary>
        /// The new modifier makes foreach over this type use the typed enumerator instead of the
        /// base one.
        /// </summary>
        public new PluginCollectionASPEnumerator GetEnumerator()
        {
            return new PluginCollectionASPEnumerator(this);
        }

        public class PluginCollectionASPEnumerator : System.Collections.IEnumerator
        {

            private System.Collections.IEnumerator _enumerator;

            private System.Collections.IEnumerable _temp;

            public PluginCollectionASPEnumerator(PluginCollectionASP mappings)
            {
                // Going through the IEnumerable interface reaches CollectionBase's enumerator; the
                // class's own GetEnumerator would construct another one of these and recurse.
                this._temp = ((System.Collections.IEnumerable)(mappings));
                this._enumerator = _temp.GetEnumerator();
            }

            public GeneralPluginSDK Current
            {
                // Reading this before MoveNext, or after it has returned false, throws
                // InvalidOperationException from the wrapped enumerator.
                get { return (GeneralPluginSDK)(this._enumerator.Current); }
            }

            object System.Collections.IEnumerator.Current
            {
                get { return this._enumerator.Current; }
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
