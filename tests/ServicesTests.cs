/*
 * Drives registration and cServiceManager's web-service calls against local replacement servers
 * that ReplacementServer starts from Python scripts on fixed ports. The web-service script is
 * given this instance's store folder. Received finds what the script kept of each call by files
 * ending in "-<operation>.txt". The constructor creates the folder and Dispose deletes it. Two
 * tests call with no server running and expect the status to differ from ACTIVE, or the call to
 * return false with an error text.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ScanEngine;
using ScanEngine.Core;
using Xunit;

/// <summary>
/// Registration against the licence server's replacement, and the web-service calls of
/// cServiceManager against the web service's replacement (stubs/servers), as the screens make them.
/// </summary>
public class ServicesTests : IDisposable
{
    /// <summary>
    /// This folder is unique to each test-class instance and is passed to the script as --store.
    /// </summary>
    private readonly string store = Path.Combine(Path.GetTempPath(), "webservice-" + Guid.NewGuid().ToString("N"));

    public ServicesTests()
    {
        Directory.CreateDirectory(store);
    }

    public void Dispose()
    {
        Directory.Delete(store, true);
    }

    private ReplacementServer StartWebService()
    {
        // Callers wrap this in using, so the server only serves the calls made inside that block.
        return new ReplacementServer("webservice.py", 58084, "--store \"" + store + "\"");
    }

    /// <summary>What the server kept of the calls of one operation, waiting for an asynchronous one.</summary>
    private string[] Received(string operation)
    {
        // Asynchronous calls may land late, so this polls 100 times at 100 ms, about 10 seconds.
        // An empty result makes the callers' Single() fail.
        for (int i = 0; i < 100; i++)
        {
            string[] files = Directory.GetFiles(store, "*-" + operation + ".txt");
            if (files.Length > 0)
                return files.Select(File.ReadAllText).ToArray();
            Thread.Sleep(100);
        }
        return new string[0];
    }

    [Fact]
    public void RegisterWithKey_IsRefusedAndTheProgramStaysUnregistered()
    {
        // The licence replacement listens on its own port, 58085, apart from the web service.
        using (new ReplacementServer("licence.py", 58085))
        {
            string status = APIControllerNew.RegisterApplicationUsingKey("AAAAA-AAAAA-AAAAA-AAAAA-AAAAA");

            // The all-A key is answered as FRAUD, and every registration flag stays unset.
            Assert.Equal(Convert.ToString(LICENSE_STATUS.FRAUD), status);
            Assert.False(APIControllerNew.nRegistered);
            Assert.Equal(0, APIControllerNew.nDaysLeft);
            Assert.False(cGlobal.cRegDetails.IsRegistered);
        }
        // With no server answering, the status is unknown and nothing is registered either.
        Assert.NotEqual(Convert.ToString(LICENSE_STATUS.ACTIVE), APIControllerNew.RegisterApplicationUsingKey("AAAAA-AAAAA-AAAAA-AAAAA-AAAAA"));
        Assert.False(APIControllerNew.nRegistered);
    }

    [Fact]
    public void IsValidKey_CatchesMalformedKeys()
    {
        // A two-group key, an empty string and null are all rejected; null must not throw.
        Assert.False(APIControllerNew.IsValidKey("12345-67890"));
        Assert.False(APIControllerNew.IsValidKey(string.Empty));
        Assert.False(APIControllerNew.IsValidKey(null));
    }

    [Fact]
    public void ReportFalsePositive_ReachesTheWebServiceWithTheItemsDetails()
    {
        cFoundItems oItem = new cFoundItems("/tmp/tool.exe", null, null, "/tmp/tool.exe", cEnums.eDbType.Md5, cEnums.ePackedType.NotPacked) { SpywareName = "Test.FalseAlarm" };
        string sErrors;
        using (StartWebService())
        {
            Assert.True(new cServiceManager().ReportFalsePositives(oItem, "user@example.com", "a tool of mine", out sErrors), sErrors);
        }
        string sReport = Received("ReportFalsePostive").Single();
        Assert.Contains("Test.FalseAlarm", sReport);
        Assert.Contains("/tmp/tool.exe", sReport);
        // The "@" arrives as "%40", so the report reaches the server URL-encoded.
        Assert.Contains("user%40example.com", sReport);
    }

    [Fact]
    public void SubmitSample_SendsTheFilesBytes()
    {
        // The bytes are i * 7 truncated to a byte, for example i = 37 gives 259, which wraps to 3.
        // This covers the full byte range, not just text.
        byte[] sample = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();
        string sErrors;
        using (StartWebService())
        {
            Assert.True(new cServiceManager().SubmitSamplesOnServer(sample, "sample.bin", "user@example.com", "looks bad", out sErrors), sErrors);
        }
        Assert.Contains("sample.bin", Received("SubmitSamples").Single());
        // The server also stores the sample itself, and it must come back byte for byte.
        Assert.Equal(sample, File.ReadAllBytes(Directory.GetFiles(store, "*-SubmitSamples-sample.bin").Single()));
    }

    [Fact]
    public void FeedbackLogAndActivationDetails_ArriveAtTheWebService()
    {
        string sErrors;
        using (StartWebService())
        {
            cServiceManager oManager = new cServiceManager();
            Assert.True(oManager.SendFeedback("<Feedback><text>works well</text></Feedback>", out sErrors), sErrors);
            // These two return values go unchecked; only their arrival is checked, under the
            // operation names GetLogAV_SL and GetActivationDetails.
            oManager.Send_AV_LogViaWebService("<ScanLog><found>2</found></ScanLog>", out sErrors);
            oManager.SendActiviationDetails(out sErrors);
            Assert.Contains("works well", Received("SendFeedback").Single());
            Assert.Contains("<found>2</found>", Received("GetLogAV_SL").Single());
            Assert.Single(Received("GetActivationDetails"));
        }
    }

    [Fact]
    public void ServerNotAnswering_IsReportedAsAFailure()
    {
        // No server is started in this test, so both calls below must fail.
        cFoundItems oItem = new cFoundItems("/tmp/tool.exe", null, null, "/tmp/tool.exe", cEnums.eDbType.Md5, cEnums.ePackedType.NotPacked);
        string sErrors;
        Assert.False(new cServiceManager().ReportFalsePositives(oItem, "user@example.com", "x", out sErrors));
        // A failure must also fill sErrors, not just return false.
        Assert.False(string.IsNullOrEmpty(sErrors));
        Assert.False(new cServiceManager().SendFeedback("<Feedback/>", out sErrors));
        Assert.False(string.IsNullOrEmpty(sErrors));
    }
}
