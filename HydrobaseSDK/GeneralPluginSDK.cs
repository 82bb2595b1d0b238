/*
 * Abstract base for desktop plugins: each subclass supplies a kind string, a name, a version
 * string, an action entry point and disposal.
 */
using WareForms;
using Hydrobase;
using System.Data.SqlClient;
using System.Windows.Forms;


namespace HydrobaseSDK
{
    public abstract class GeneralPluginSDK: Cryptography
    {
        /// <summary>
        /// Static, so one value is shared by every plugin instance.
        /// </summary>
        public static string AppFolder;

        private string tkind;

        public abstract string HydroPluginKind { get;}

        public abstract void MakeAction(PluginContent plugcontent, WareForm tForm, object tobj, params string[] tparam);
        public abstract string Name { get; }

        public abstract string GetHydroPluginVersion();

        public abstract void Dispose();

    }
}
