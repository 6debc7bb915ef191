// Stand-in for the version manager's Android Java plugin (com.pelvelix.versionmanager.VersionManager,
// reached through AndroidJavaClass): UpdateApp downloads the new app from the URL in the background
// into the data folder, and UpdateProcessing tells the part downloaded, from 0 to 1.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace com.pelvelix.versionmanager
{
    public class VersionManager
    {
        private static readonly HttpClient s_Http = new HttpClient();
        private static int s_Permille;

        /// <summary>Starts the download; config is the tool settings text, which the download does not need.</summary>
        public static void UpdateApp(string url, string config)
        {
            Interlocked.Exchange(ref s_Permille, 0);
            string file = Path.Combine(Application.persistentDataPath, "update.apk");
            Task.Run(() => Download(url, file));
        }

        public static float UpdateProcessing()
        {
            return Volatile.Read(ref s_Permille) / 1000f;
        }

        private static async Task Download(string url, string file)
        {
            try
            {
                using (HttpResponseMessage response = await s_Http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
                {
                    response.EnsureSuccessStatusCode();
                    long total = response.Content.Headers.ContentLength ?? 0;
                    using (Stream input = await response.Content.ReadAsStreamAsync())
                    using (FileStream output = File.Create(file))
                    {
                        byte[] buffer = new byte[81920];
                        long done = 0;
                        int read;
                        while ((read = await input.ReadAsync(buffer, 0, buffer.Length)) > 0)
                        {
                            output.Write(buffer, 0, read);
                            done += read;
                            if (total > 0)
                            {
                                Interlocked.Exchange(ref s_Permille, (int)Math.Min(999, done * 1000 / total));
                            }
                        }
                    }
                }
                Interlocked.Exchange(ref s_Permille, 1000);
            }
            catch (Exception e)
            {
                Debug.LogError("VersionManager: download failed: " + e.Message);
            }
        }
    }
}
