// Stand-in helper: uploads the sample hotel content of stubs/storage into Azurite (stand-in for the hotel's Azure blob storage).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;

namespace GuestServices
{
    /// <summary>
    /// Placeholders in text files: {{DAY}}, {{DAY+N}}, {{DAY-N}} become today plus or minus N days as
    /// yyyy-MM-dd (append T00:00:00 where a full date-time is wanted); {{BLOB}} becomes the blob URL base.
    /// </summary>
    public static class Template
    {
        public static string BlobBase =>
            Environment.GetEnvironmentVariable("GARVANIA_BLOB_URL") ?? "http://127.0.0.1:10000/devstoreaccount1/";

        public static string Expand(string text)
        {
            text = Regex.Replace(text, @"\{\{DAY([+-]\d+)?\}\}", m =>
                DateTime.Today.AddDays(m.Groups[1].Success ? int.Parse(m.Groups[1].Value) : 0)
                    .ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            return text.Replace("{{BLOB}}", BlobBase);
        }
    }

    /// <summary>
    /// Each folder of the storage folder is a container (public read); each file in it a blob named
    /// by its relative path. images.txt lists "container[,container...]/blob" names that get blank.png.
    /// </summary>
    public static class Uploader
    {
        const string DevConnection = "DefaultEndpointsProtocol=http;AccountName=devstoreaccount1;AccountKey=Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==;BlobEndpoint=http://127.0.0.1:10000/devstoreaccount1;";

        static readonly string[] TextTypes = { ".xml", ".json", ".txt", ".html" };

        public static async Task<int> Run(string[] args)
        {
            string root = args.Length > 0 ? args[0] : "storage";
            var account = CloudStorageAccount.Parse(Environment.GetEnvironmentVariable("GARVANIA_STORAGE_CONNECTION") ?? DevConnection);
            var client = account.CreateCloudBlobClient();
            int count = 0;

            foreach (string dir in Directory.GetDirectories(root))
            {
                var container = await GetContainer(client, Path.GetFileName(dir));
                foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                {
                    string name = Path.GetRelativePath(dir, file).Replace('\\', '/');
                    byte[] bytes = File.ReadAllBytes(file);
                    if (TextTypes.Contains(Path.GetExtension(file).ToLowerInvariant()))
                        bytes = Encoding.UTF8.GetBytes(Template.Expand(Encoding.UTF8.GetString(bytes)));
                    await Put(container, name, bytes);
                    count++;
                }
            }

            byte[] blank = File.ReadAllBytes(Path.Combine(root, "blank.png"));
            foreach (string line in File.ReadAllLines(Path.Combine(root, "images.txt")))
            {
                string entry = line.Trim();
                if (entry.Length == 0 || entry.StartsWith("#")) continue;
                int slash = entry.IndexOf('/');
                foreach (string name in entry.Substring(0, slash).Split(','))
                {
                    await Put(await GetContainer(client, name), entry.Substring(slash + 1), blank, "image/png");
                    count++;
                }
            }
            Console.WriteLine("Uploaded " + count + " blobs from " + root);
            return 0;
        }

        static readonly Dictionary<string, CloudBlobContainer> made = new Dictionary<string, CloudBlobContainer>();

        static async Task<CloudBlobContainer> GetContainer(CloudBlobClient client, string name)
        {
            if (made.TryGetValue(name, out var known)) return known;
            var container = made[name] = client.GetContainerReference(name);
            await container.CreateIfNotExistsAsync();
            await container.SetPermissionsAsync(new BlobContainerPermissions { PublicAccess = BlobContainerPublicAccessType.Container });
            return container;
        }

        static async Task Put(CloudBlobContainer container, string name, byte[] bytes, string type = null)
        {
            var blob = container.GetBlockBlobReference(name);
            blob.Properties.ContentType = type ?? ContentType(name);
            await blob.UploadFromByteArrayAsync(bytes, 0, bytes.Length);
        }

        static string ContentType(string name)
        {
            switch (Path.GetExtension(name).ToLowerInvariant())
            {
                case ".xml": return "application/xml; charset=utf-8";
                case ".json": return "application/json; charset=utf-8";
                case ".txt": return "text/plain; charset=utf-8";
                case ".html": return "text/html; charset=utf-8";
                case ".pdf": return "application/pdf";
                case ".png": return "image/png";
                case ".jpg": return "image/jpeg";
            }
            return "application/octet-stream";
        }
    }
}
