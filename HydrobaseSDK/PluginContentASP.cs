using System.Data.Common;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Hydrobase;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace HydrobaseSDK
{
/// <summary>
/// Summary description for PluginContentASP
/// </summary>
public class PluginContentASP: hydrobaseASP
{

}
}
