/*
 * Runs a Python server script from stubs/servers under the repository root on a given port and
 * waits until it accepts TCP connections; Dispose ends the process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// Starts one of the replacement servers of stubs/servers on this machine for a test, and stops it.
/// </summary>
public sealed class ReplacementServer : IDisposable
{
    public static readonly string RepoRoot = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));
    private readonly Process process;

    public ReplacementServer(string script, int port, string arguments = "")
    {
        process = Process.Start(new ProcessStartInfo("python3", string.Format("\"{0}\" --port {1} {2}", Path.Combine(RepoRoot, "stubs", "servers", script), port, arguments)) { UseShellExecute = false });
        // Probes the port with a throwaway connection up to 100 times, 100 ms apart, so a server
        // still not listening after about ten seconds makes the constructor throw.
        for (int i = 0; i < 100; i++)
        {
            try { using (new TcpClient("127.0.0.1", port)) return; }
            catch (SocketException) { Thread.Sleep(100); }
        }
        throw new InvalidOperationException(script + " did not start");
    }

    public void Dispose()
    {
        if (!process.HasExited) process.Kill();
        process.WaitForExit();
    }
}
