/*
 * Holds the static handlers that hydrobaseADO subscribes to grids and tables. A grid data error is
 * shown as a message box. A row that is added or has its original values changed gets every empty
 * cell replaced with "-". A new row is added to its table only when no primary-key column repeats
 * an existing row's value and at least one key column holds a value. Every handler sends its own
 * exceptions to BaseClass.errorhandling, so a failure never reaches the grid or table that raised
 * the event.
 */
using System;
using System.Windows.Forms;
using Hydrobase;
using System.Data;

namespace Hydrobase
{
    /// <summary>
    /// Class for all core's internal event handlers.Developers should not use
    /// this class ,as developmnet prosess may vary in the future
    /// </summary>
    public static class defaultinternaleventhandlers
    {
        public static void datagridviewDataErr(object sender, DataGridViewDataErrorEventArgs ev)
        {
            try
            {
                // Only the exception's message is shown, and the event arguments are not changed.
                MessageBox.Show(ev.Exception.Message);
            }
            catch (Exception ev1)
            {
                BaseClass.errorhandling(ev1);
            }
        }

        public static void dataTableRowChanged(object sender, DataRowChangeEventArgs ev)
        {
            try
            {
                // Other actions, such as a plain Change or Delete, leave the row untouched.
                if ((ev.Action == DataRowAction.Add) || (ev.Action == DataRowAction.ChangeOriginal))
                {
                    if (ev.Row != null)
                    {
                        object[] Arr = ev.Row.ItemArray;
                        if (ev.Row.Table.Columns.Count <= ev.Row.ItemArray.Length)
                        {
                            for (int ki = 0; ki < Arr.Length; ki++)
                            {
                                // A cell counts as empty when it is null, converts to an empty
                                // string, or is a single space. DBNull converts to an empty
                                // string, so a DBNull cell also becomes "-".
                                if (Arr[ki] == null)
                                {
                                    Arr[ki] = "-";
                                }
                                else if (Convert.ToString(Arr[ki]) == string.Empty)
                                {
                                    Arr[ki] = "-";
                                }
                                else if (Convert.ToString(Arr[ki]) == " ")
                                {
                                    Arr[ki] = "-";
                                }
                            }
                            if (Arr != null)
                            {
                                // The whole row is written back at once, so every cell that
                                // changed is replaced in a single assignment.
                                ev.Row.ItemArray = Arr;
                            }
                        }
                    }



                }
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
            }
        }

        public static void newRecordadded(object sender, DataTableNewRowEventArgs ev)
        {
            try
            {
                bool keytaken = false;
                bool keyfilled = false;

                if ((ev.Row.Table != null) || (ev.Row.Table.DataSet != null))
                {
                    DataTable vtable = ev.Row.Table;
                    DataSet vset = ev.Row.Table.DataSet;
                    object[] Arr = ev.Row.ItemArray;
                    DataRowCollection vrow = vtable.Rows;
                    if ((hydrobaseADO.GetPrimaryIndexes(vtable) != null) || (vrow != null))
                    {
                        bool[] pr_taken = new bool[vtable.PrimaryKey.Length];
                        bool[] pr_filled=new bool[vtable.PrimaryKey.Length];
                        for (int crp = 0; crp < pr_taken.Length; crp++)
                        {
                            pr_taken[crp] = false;
                            pr_filled[crp] = false;

                        }
                        // Each key column is checked on its own against every existing row. For
                        // example, with key (A,B), a new row with A=1 and an existing row with A=1
                        // and B=2 marks A as taken, so the new row is not added even though B
                        // differs.
                        foreach (DataColumn cl in vtable.PrimaryKey)
                        {
                            for (int corow = 0; corow < vrow.Count; corow++)
                            {
                                if (vrow[corow].ItemArray[cl.Ordinal].Equals(Arr[cl.Ordinal]))
                                {
                                    pr_taken[Array.IndexOf(vtable.PrimaryKey, cl)] = true;
                                }
                            }
                        }
                        // One taken column is enough to set keytaken.
                        for (int o = 0; o < pr_taken.Length; o++)
                        {
                            if (pr_taken[o])
                            {
                                keytaken = true;
                            }
                        }
                        if (!keytaken)
                        {
                            foreach (DataColumn cl in vtable.PrimaryKey)
                            {
                                // A key cell counts as filled when it is not null and does not
                                // convert to an empty string, so DBNull counts as unfilled.
                                if ((Arr[cl.Ordinal] != null) &&
                                    (Convert.ToString(Arr[cl.Ordinal]) != string.Empty))
                                {
                                   pr_filled[Array.IndexOf(vtable.PrimaryKey, cl)]=true;
                                 
                                }
                               
                            }

                            for (int crp = 0; crp < pr_filled.Length; crp++)
                            {
                                if (pr_filled[crp])
                                {
                                    keyfilled = true;
                                }

                            }

                            // One filled key column is enough for the row to be added.
                            if (keyfilled)
                            {
                                object[] rowvalues = ev.Row.ItemArray;
                                if (Arr != null)
                                {
                                    for (int p = 0; p < rowvalues.Length; p++)
                                    {

                                        // Unlike dataTableRowChanged, only null and empty cells
                                        // become "-" here. A single space is kept.
                                        if (rowvalues[p] == null)
                                            rowvalues[p] = "-";

                                        else if ((Convert.ToString(rowvalues[p]) == null) || (Convert.ToString(rowvalues[p]) == string.Empty))
                                            rowvalues[p] = "-";
                                    }
                                    ev.Row.ItemArray = rowvalues;
                                    // Adding the row raises RowChanged with Add, so
                                    // dataTableRowChanged, when it is also attached, runs on this
                                    // row as well.
                                    vtable.Rows.Add(ev.Row);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
               BaseClass.errorhandling(ex);
            }
        }

    }
}
