using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

// Runs the macOS program (copied beside the tests) under mono, typing the given lines into it.
static class MacApp
{
    public const string Order = "OrderID=100000", Email = "Email=customer@mail.example", Zip = "Zipcode=12345";

    public static string Run(params string[] input) => Run(false, input);

    // As Run, with the program's requests sent through a proxy on a closed port, so none reaches the server.
    public static string RunOffline(params string[] input) => Run(true, input);

    static string Run(bool offline, string[] input)
    {
        var start = new ProcessStartInfo("mono", '"' + Path.Combine(AppContext.BaseDirectory, "zalraRex.Mac.exe") + '"')
        { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        if (offline)
            start.EnvironmentVariables["https_proxy"] = "http://127.0.0.1:9";
        using (var mono = Process.Start(start))
        {
            var output = mono.StandardOutput.ReadToEndAsync();
            var errors = mono.StandardError.ReadToEndAsync();
            foreach (string line in input)
                mono.StandardInput.WriteLine(line);
            mono.StandardInput.Close();
            if (!mono.WaitForExit(60000))
                mono.Kill();
            Assert.True(mono.HasExited && mono.ExitCode == 0, output.Result + errors.Result);
            return output.Result;
        }
    }

    // The window as printed last.
    public static string Last(string output) => output.Substring(output.LastIndexOf("== window:"));

    // Verifies the order, chooses the folder in the open panel and presses Begin Download.
    public static string Download(string folder, string order = Order, string email = Email, string zip = Zip, params string[] more) =>
        Run(new[] { "cmdFolder", folder, order, email, zip, "btnVerify", "btnDownload" }.Concat(more).ToArray());

    public static string TempDir() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
}
