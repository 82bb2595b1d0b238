/*
 * Holds DataSet objects in a CollectionBase list and finds them by reference, by position or by
 * DataSetName. Null arguments are turned away. Failures go to BaseClass.errorhandling and end as a
 * -2 index, false or a null set. The class carries the Obsolete attribute, so code that uses it
 * gets an obsolete warning.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Collections;

namespace Hydrobase
{
     [Obsolete]

    public class DataSetCollection : CollectionBase
    {

        // The base class's own list, so Count, Clear and foreach see the added data sets.
        private new IList List { get { return base.List; } }


        /// <summary>
        /// Null is ignored. The same data set can be added more than once, and IndexOf then returns
        /// the first position.
        /// </summary>
        public void Add(DataSet dataset)
        {
            try
            {
               
                if (dataset != null)
                {
                    List.Add(dataset);
                }
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
            }
        }
        public bool Contains(DataSet set)
        {
            try
            {
                bool returnvalue = false;
                if (set != null)
                {
                    returnvalue = List.Contains(set);
                }
                return returnvalue;
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
                return false;
            }

        }
        /// <summary>
        /// Returns -1 for null or a set not in the list, and -2 if the lookup throws.
        /// </summary>
        public int IndexOf(DataSet dataset)
        {
            try
            {
                if (dataset != null)
                    return List.IndexOf(dataset);
                else
                    return -1;
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
                return -2;
            }

        }
        /// <summary>
        /// Names are compared with ==, so matching is exact and case-sensitive, and the first data
        /// set with that name wins.
        /// </summary>
        public int IndexOf(string datasetname)
        {
            try
            {
                if (datasetname != null)
                {
                    foreach (DataSet set in List)
                    {
                        if (set.DataSetName == datasetname)
                        {
                           return List.IndexOf(set);
                        }
                    }
                }
                   return -1;
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
                return -2;
            }

        }
        /// <summary>
        /// These CollectionBase hooks are overridden empty, so inserts, removals, sets and
        /// validation add no checks beyond the null tests in the public methods.
        /// </summary>
        protected override void OnInsert(int index, object value)
        {



        }
        protected override void OnRemove(int index, object value)
        {



        }
        protected override void OnSet(int index, object oldValue, object newValue)
        {



        }
        protected override void OnValidate(object value)
        {



        }
        /// <summary>
        /// Removing a data set that is not in the list makes CollectionBase throw
        /// ArgumentException, which ends in errorhandling.
        /// </summary>
        public void Remove(DataSet set)
        {
            try
            {
              
                 

                if (set != null)
                {
                   
                    List.Remove(set);
                   

                }
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
            }

        }
        /// <summary>
        /// A negative index gives null; an index at or past Count throws inside List and also ends
        /// in null.
        /// </summary>
        public DataSet SelectDataSet(int index)
        {
            try
            {
                DataSet returnset = null;
                if (index >= 0)
                {
                    returnset = (DataSet)List[index];
                }
                return returnset;

            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
                return null;
            }
        }
        /// <summary>
        /// Returns the first data set whose DataSetName equals the argument exactly, or null if
        /// none matches.
        /// </summary>
        public DataSet SelectDataSet(string datasetname)
        {
            try
            {
                DataSet returnset = null;
                if (datasetname != null)
                {
                    foreach (DataSet set in List)
                    {
                        if (set.DataSetName == datasetname)
                        {
                            returnset = set;
                            break;
                        }
                    }
                }
                return returnset;

            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
                return null;
            }
        }
    }

}
