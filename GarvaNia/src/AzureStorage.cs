using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;

namespace GarvaNia
{
    /// <summary>
    /// Every method calls GetContainer, which parses StorageConnection anew on each call.
    /// </summary>
    public static class AzureStorage
    {
        public static string BASICSTORAGECONECTION = "DefaultEndpointsProtocol=https;AccountName=<account-name>;AccountKey=<account-key>;EndpointSuffix=core.windows.net";
        /// <summary>
        /// No method here assigns this field. It must hold a valid connection string before the
        /// first call, because CloudStorageAccount.Parse throws on null or malformed input.
        /// </summary>
        public static string StorageConnection;

        public const string BASICCONTAINER = "https://guestservices.example/container";

        public static CloudBlobContainer GetContainer(string containerName)
        {
            // Only builds a local reference and sends no request, so a nonexistent container
            // surfaces later, on the first operation.
            CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);
            CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
            return blobClient.GetContainerReference(containerName);
        }

        /// <summary>
        /// Obtain a list of all blobs in a container.
        /// </summary>
        /// <param name="containerName"></param>
        /// <returns></returns>
        public static async Task<IList<string>> GetBlobsListAsync(string containerName)
        {
            CloudBlobContainer container = GetContainer(containerName);
            List<string> allBlobsList = new List<string>();
            BlobContinuationToken continueToken = null;
            // Keeps requesting segments until the continuation token is null, so every page of the
            // listing is collected.
            do
            {
                // A flat listing gives the blobs under every folder, and no directory entries.
                var response = await container.ListBlobsSegmentedAsync(null, true, BlobListingDetails.None, null, continueToken, null, null);
                if (response.Results.Count() > 0)
                {
                    // Every listed item must be a block blob. A page blob or an append blob makes
                    // Cast throw InvalidCastException.
                    IEnumerable<string> blobNames = response.Results.Cast<CloudBlockBlob>().Select(b => b.Name);

                    allBlobsList.AddRange(blobNames);
                }
                continueToken = response.ContinuationToken;
            } while (continueToken != null);
            return allBlobsList;
        }

        /// <summary>
        /// Obtain a list of all blobs in a container.
        /// </summary>
        /// <param name="containerName"></param>
        /// <returns></returns>
        public static async Task<IEnumerable<File>> GetFilesListAsync(string containerName)
        {
            CloudBlobContainer container = GetContainer(containerName);
            BlobContinuationToken continueToken = null;

            var response = await container.ListBlobsSegmentedAsync(continueToken);
            // Every segment is read, until the continuation token is null.
            var results = response.Results.ToList();
            while (response.ContinuationToken != null)
            {
                response = await container.ListBlobsSegmentedAsync(response.ContinuationToken);
                results.AddRange(response.Results);
            }
            // An empty listing returns null rather than an empty sequence. Items that are not
            // block blobs are skipped without error.
            if (results.Count() > 0)
            {
                List<File> listOfFile = new List<File>();

                foreach (var result in results)
                {
                    var resultBlock = result as CloudBlockBlob;
                    if (resultBlock != null)
                        listOfFile.Add(new File(resultBlock.Uri, resultBlock.Name));
                }

                return (listOfFile);
            }
            
            return null;
        }

        public class File
        {
            public Uri Uri;
            public string FileName;
            public File(Uri uri, string fileName) {
                Uri = uri;
                FileName = fileName;
            }
        }

        /// <summary>
        /// Get a blob and return a byte array.
        /// </summary>
        /// <param name="containerName"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static async Task<byte[]> GetFileAsync(string containerName, string name)
        {
            var container = GetContainer(containerName);
            CloudBlob blob = container.GetBlobReference(name);
            //Check if the blob needed actually exists. Return if it doesn’t, otherwise start the download.
            if (await blob.ExistsAsync())
            {
                // Populate the blob’s properties.
                await blob.FetchAttributesAsync();
                // Length is filled in by FetchAttributesAsync, so that call must stay before
                // sizing the array. A missing blob gives null, and a zero-length blob gives an
                // empty array.
                byte[] blobBytes = new byte[blob.Properties.Length];
                await blob.DownloadToByteArrayAsync(blobBytes, 0);
                // After this, the blobBytes array contains the blob.
                return blobBytes;
            }
            return null;
        }

        /// <summary>
        /// Get the last modification date of a blob.
        /// </summary>
        /// <param name="containerName"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static async Task<DateTimeOffset?> GetFileDateTimeAsync(string containerName, string name)
        {
            var container = GetContainer(containerName);
            CloudBlob blob = container.GetBlobReference(name);
            //Check if the blob needed actually exists. Return if it doesn’t, otherwise start the download.
            if (await blob.ExistsAsync())
            {
                // Populate the blob’s properties.
                await blob.FetchAttributesAsync();
                // Null both when the blob does not exist and when the service reports no
                // modification time.
                return blob.Properties.LastModified;
            }
            return null;
        }

        /// <summary>
        /// Get a blob and return a byte array.
        /// </summary>
        /// <param name="container"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static async Task<byte[]> GetFileAsync(CloudBlobContainer container, string name)
        {
            CloudBlob blob = container.GetBlobReference(name);
            //Check if the blob needed actually exists. Return if it doesn’t, otherwise start the download.
            if (await blob.ExistsAsync())
            {
                // Populate the blob’s properties.
                await blob.FetchAttributesAsync();
                byte[] blobBytes = new byte[blob.Properties.Length];
                await blob.DownloadToByteArrayAsync(blobBytes, 0);
                // After this, the blobBytes array contains the blob.
                return blobBytes;
            }
            return null;
        }

        /// <summary>
        /// Upload a file to a particular container.  Return the file name String.
        /// </summary>
        /// <param name="containerName"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static async Task<string> UploadFileAsync(string containerName, Stream stream)
        {
            var container = GetContainer(containerName);
            // The first upload creates the container.
            await container.CreateIfNotExistsAsync();
            //Create a unique name for the blob you are uploading.
            String name = Guid.NewGuid().ToString();
            // The blob name is a fresh Guid with no extension. The returned name is the only
            // handle to the uploaded file.
            await container.GetBlockBlobReference(name).UploadFromStreamAsync(stream);
            return name;
        }

        /// <summary>
        /// Delete a file in a container
        /// </summary>
        /// <param name="containerName"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static async Task<bool> DeleteFileAsync(string containerName, string name)
        {
            var container = GetContainer(containerName);
            // False when the blob did not exist. Deleting twice is not an error.
            return await container.GetBlobReference(name).DeleteIfExistsAsync();
        }

        /// <summary>
        /// Delete a container
        /// </summary>
        /// <param name="containerName"></param>
        /// <returns></returns>
        public static async Task<bool> DeleteContainerAsync(string containerName)
        {
            var container = GetContainer(containerName);
            return await container.DeleteIfExistsAsync();
        }

        /// <summary>
        /// Download un fichero del storage de Azure
        /// </summary>
        /// <param name="containerName"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static async Task<string> DownloadTextFile(string containerName, string name)
        {
            byte[] result = await GetFileAsync(containerName, name);
            if (result == null)
                return null;
            // Decoded as UTF-8. A leading byte-order mark stays in the string as a U+FEFF
            // character.
            return Encoding.UTF8.GetString(result);
        }

        /// <summary>
        /// Download un fichero del storage de Azure
        /// </summary>
        /// <param name="container"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static async Task<string> DownloadTextFile(CloudBlobContainer container, string name)
        {
            byte[] result = await AzureStorage.GetFileAsync(container, name);
            if (result == null)
                return null;
            return Encoding.UTF8.GetString(result);
        }
        /// <summary>
        /// Download un fichero del storage de Azure
        /// </summary>
        /// <param name="containerName"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string DownloadTextFileSync(string containerName, string name)
        {
            // Blocks until the download finishes. Storage errors surface wrapped in
            // AggregateException.
            byte[] result = GetFileAsync(containerName, name).Result;
            if (result == null)
                return null;
            return Encoding.UTF8.GetString(result);
        }
        /// <summary>
        /// Descarga una lista de ficheros a partir de una lista de nombres
        /// </summary>
        /// <param name="containerName"></param>
        /// <param name="names"></param>
        /// <returns></returns>
        public static async Task<List<string>> DownloadTextFile(string containerName, List<string> names)
        {
            // One container reference serves every name. The results keep the order of names.
            // Every name must exist, because a missing blob hands null to GetString, which throws,
            // and no partial list is returned.
            var container = GetContainer(containerName);
            List<string> allFiles = new List<string>();

            foreach (string file in names)
            {
                byte[] result = await GetFileAsync(container, file);
                allFiles.Add(Encoding.UTF8.GetString(result));
            }

            return allFiles;
        }
    }
}
