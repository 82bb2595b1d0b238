/*
 * Concrete desktop plugin content type that adds no members to Cryptography.
 */
using WareForms;
using System.Data.SqlClient;
using System.Windows.Forms;
using Hydrobase;

namespace HydrobaseSDK
{
    public class PluginContent : Cryptography
    {

    }
}
