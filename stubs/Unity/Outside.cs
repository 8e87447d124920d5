// Stand-in for Unity's UI and web requests, TextMeshPro and the save dialog (reads the path from standard input).
using System;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine.UI
{
    public class RawImage : Component
    {
        public Texture texture;
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        private static readonly HttpClient _client = new HttpClient();

        private string _url;

        public readonly DownloadHandler downloadHandler = new DownloadHandler();

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest { _url = uri };
        }

        public YieldInstruction SendWebRequest()
        {
            var sending = Send();
            return new YieldInstruction { KeepWaiting = () => !sending.IsCompleted };
        }

        private async Task Send()
        {
            // A failed request only leaves text empty; Unity instead reports the failure through
            // the request's result and error.
            try
            {
                downloadHandler.text = await _client.GetStringAsync(_url);
            }
            catch (HttpRequestException)
            {
            }
        }
    }

    public class DownloadHandler
    {
        public string text = "";
    }
}

namespace TMPro
{
    public class TMP_Text : Component
    {
        public string text;
    }
}

namespace SFB
{
    public struct ExtensionFilter
    {
        public ExtensionFilter(string filterName, params string[] filterExtensions)
        {
        }
    }

    public static class StandaloneFileBrowser
    {
        public static string SaveFilePanel(string title, string directory, string defaultName, ExtensionFilter[] extensions)
        {
            Console.WriteLine(title + ": " + defaultName);
            return Console.ReadLine();
        }
    }
}
