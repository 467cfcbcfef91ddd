/*
 * Runs a host executable under mono with the plug-in assembly and a subassembly name, collects
 * everything it prints and checks for one line per expected call. Each such line carries the
 * subassembly name, its id, a version and a call name. The theory also checks that a proxy file
 * named after the id appears beside the plug-in, and that a copy of the host in an empty temporary
 * folder still gets every call. The fact pushes that proxy's timestamp back and checks that the
 * next insert rewrites it. The tests share files in the binary folder, so parallel test runs are
 * switched off for the whole assembly.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Drip.Tests
{
    public class SubassemblyTests
    {
        /// <summary>
        /// The folder holding the test binaries, the host program, the plug-in and the generated
        /// proxies; every path below is built from it.
        /// </summary>
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Runs the host program on the plug-in for a subassembly, as Civil 3D inserts it, and returns what it printed.
        /// </summary>
        private static string Insert(string host, string subassembly)
        {
            // The host gets the quoted host path, the plug-in path and the subassembly name
            // prefixed with "Subassembly." as its arguments.
            var start = new ProcessStartInfo("mono", $"\"{host}\" \"{Path.Combine(Bin, "Drip.dll")}\" Subassembly.{subassembly}")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (var process = Process.Start(start))
            {
                // Standard output comes first and error output after it, so assertions search both
                // streams in one string.
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                // The captured output is the failure message, so a non-zero exit shows what the
                // host printed.
                Assert.True(process.ExitCode == 0, output);
                return output;
            }
        }

        private static void AssertCallsArrived(string output, string subassembly, string guid, string version)
        {
            // Contains checks only that each line is present somewhere, not the order in which the
            // four calls arrived.
            foreach (string method in new[] { "GetLogicalNames", "GetInputParameters", "GetOutputParameters", "Draw" })
            {
                Assert.Contains($"{subassembly} {guid} {version} {method}", output);
            }
        }

        [Theory]
        [InlineData("MELDAVEL_Kerb_Barrier", "f59d6d09bd2c4feea2e2642ee5cfa619", "12.0.842.0")]
        [InlineData("LinkTwoPointSurfaceProjection", "0838c7711f3941fab91c8c283f42e8de", "12.0.842.0")]
        [InlineData("GARDANIA_Kerb", "c793c6ef2b13425e8726bfe2fa9f939c", "12.0.842.0")]
        [InlineData("LinkDeltaXOnSurface", "5a2edcc44fc448bc93a5e7a4a305aa86", "12.0.842.0")]
        [InlineData("SOLRITRA_Kerbs", "8ef9bad3f120432693518c8cf7b295b5", "12.0.842.0")]
        [InlineData("GARDANIA_KerbAndGutter", "5c444032599146dcba2230a14625281d", "12.0.842.0")]
        [InlineData("SOLRITRA_Barriers", "78d3d05a41964b35afa675789578c7de", "12.0.842.0")]
        [InlineData("VicRoads_KerbAndGutter", "7c3caf43f23d4e5abcae91a2a34b6539", "12.0.842.0")]
        [InlineData("Pave_MultiLayer", "9b63203160ef40d5a86977b04ded33fd", "13.2.2244.0")]
        [InlineData("LinkTwoPointsOnSurface", "e191536b5a9747ddae0c14252ae6bca4", "12.0.842.0")]
        [InlineData("LinkDeltaXAndDeltaY", "009d7d611538466890b9d5c51f1d30aa", "12.0.842.0")]
        [InlineData("NumberTransform", "164c6cb167d3430fae83720338b61802", "12.0.842.0")]
        [InlineData("MathOperator", "ea2b11ffbef343a6bf1754f2220dc060", "12.0.842.0")]
        [InlineData("SOLRITRA_PramRamp", "412f2a7b3c734df891d27156a3d4d790", "12.0.842.0")]
        public void InsertingRunsTheProxyAndWithoutTemplateLoadsTheExistingOne(string subassembly, string guid, string version)
        {
            AssertCallsArrived(Insert(Path.Combine(Bin, "Civil3D.exe"), subassembly), subassembly, guid, version);
            // The proxy file name is the id followed by "_Proxy.dll", in the same folder as the
            // plug-in.
            Assert.True(File.Exists(Path.Combine(Bin, guid + "_Proxy.dll")));

            // A host without Subassembly Composer's template: the proxy beside the plug-in is loaded as it is.
            string hostDir = Path.Combine(Path.GetTempPath(), "Civil3D-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(hostDir);
            // Only the host executable is copied, so the new folder holds none of the other files
            // from the binary folder.
            File.Copy(Path.Combine(Bin, "Civil3D.exe"), Path.Combine(hostDir, "Civil3D.exe"));
            AssertCallsArrived(Insert(Path.Combine(hostDir, "Civil3D.exe"), subassembly), subassembly, guid, version);
            Directory.Delete(hostDir, true);
        }

        [Fact]
        public void ProxyOlderThanTheTemplateIsRebuilt()
        {
            // The id in this file name matches the GARDANIA_Kerb row of the theory.
            string proxy = Path.Combine(Bin, "c793c6ef2b13425e8726bfe2fa9f939c_Proxy.dll");
            // The first insert makes sure the proxy exists before its timestamp is changed.
            Insert(Path.Combine(Bin, "Civil3D.exe"), "GARDANIA_Kerb");
            DateTime old = new DateTime(2000, 1, 1);
            File.SetLastWriteTime(proxy, old);

            AssertCallsArrived(Insert(Path.Combine(Bin, "Civil3D.exe"), "GARDANIA_Kerb"), "GARDANIA_Kerb", "c793c6ef2b13425e8726bfe2fa9f939c", "12.0.842.0");
            // A write time later than the one just set shows the proxy was written again, not
            // merely loaded.
            Assert.True(File.GetLastWriteTime(proxy) > old);
        }
    }
}
