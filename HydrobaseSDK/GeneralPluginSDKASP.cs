/*
 * Web counterpart of the desktop plugin base: subclasses supply the same kind, name, version and
 * disposal members, but MakeAction takes the web content and form types.
 */
using WareForms;
using Hydrobase;
using System.Windows.Forms;

namespace HydrobaseSDK
{
/// <summary>
/// Summary description for GeneralPluginSDKASP
/// </summary>
public abstract class GeneralPluginSDKASP: hydrobaseASP
{
        public static string AppFolder;
     private string tkind;

     public abstract string HydroPluginKind { get;}

     public abstract void MakeAction(PluginContentASP plugcontent, WareFormASP tForm, object tobj, params string[] tparam);
     public abstract string Name { get; }

     public abstract string GetHydroPluginVersion();

     public abstract void Dispose();
	
}
}
