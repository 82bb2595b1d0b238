namespace Hydrobase
{
    /// <summary>
    /// Order of the rows written by the sorted hydrobaseADO.SaveTable overloads.
    /// </summary>
    public enum enumSortType
    {
        Ascending,
        Descending
    }
}
