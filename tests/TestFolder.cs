using System;
using System.IO;

/// <summary>A new empty folder under the system's temp folder for one test.</summary>
static class TestFolder
{
    public static string Create()
    {
        string dir = Path.Combine(Path.GetTempPath(), "hbtest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }
}
