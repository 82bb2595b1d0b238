namespace WareForms
{
    /// <summary>
    /// Timer of the ware forms, kept by WareFormASP in DefaultTimer and ExistingTimers.
    /// </summary>
    public class WareTimer : System.Windows.Forms.Timer
    {
    }
}
