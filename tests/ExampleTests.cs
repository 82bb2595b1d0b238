/*
 * Runs the example program under mono from its build folder and checks its exit code and console
 * output, which must report a search result and a greeting read after ConfigurationChanged.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

public class ExampleTests
{
    [Fact]
    public void ExampleRunsEachStepAndSeesTheChangedSetting()
    {
        // The path climbs from the test assembly folder to the example project's Debug output.
        string folder = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(ExampleTests).Assembly.Location), "../../../../example/bin/Debug/net48"));
        Process example = Process.Start(new ProcessStartInfo("mono", "Example.exe")
        {
            WorkingDirectory = folder,
            UseShellExecute = false,
            RedirectStandardOutput = true
        });
        // Output is read to the end before WaitForExit, so a full output pipe cannot block the
        // child process.
        string output = example.StandardOutput.ReadToEnd();
        example.WaitForExit();

        Assert.Equal(0, example.ExitCode);
        Assert.Contains("Found in the Black sea: Dnieper", output);
        Assert.Contains("Greeting after ConfigurationChanged: Hello from the settings changed at ", output);
    }
}
