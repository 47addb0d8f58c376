/*
 * Caches remote images as files in the app's local data folder and keeps a list of the cached file
 * paths. The list is saved as JSON under a GlobalVars key. GetCachedFiles reloads it,
 * StoreCachedFiles saves it, and DeleteAll clears both the files and the key. Every loader maps a
 * URL to a per-hotel local path with GetLocalFileName. A file counts as cached only when it is in
 * the list and also exists on disk. Otherwise the loader tries up to three downloads, waiting one
 * second after each failure. GetFileIfNewer is the only method that saves the list itself.
 */
namespace GarvaNia
{
  using System;
  using System.Net.Http;
  using System.IO;
  using System.Collections.Generic;
  using System.Threading.Tasks;
  using Xamarin.Essentials;
  using Newtonsoft.Json;
  using GarvaNia.Views;

  public static class CachedImage
  {
    /// <summary>
    /// Stays null until GetCachedFiles or AddCached creates it. It holds full local paths, not
    /// URLs.
    /// </summary>
    public static List<string > CachedFiles;
    /// <summary>
    /// Deletes every listed file, then sets the list to null and removes the saved key, so a later
    /// GetCachedFiles starts from an empty list.
    /// </summary>
    public static void DeleteAll() 
    {
      // recorrer el array "cachedFiles" y por cada fichero : file.Delete
      if (CachedFiles != null)
      {
        foreach (string fileName in CachedFiles)
        {
          DeleteFile(fileName);
        }
        CachedFiles = null;
      }
      GlobalVars.RemoveKey(TheKeys.KEYCACHEDFILES);
    }
    public static void StoreCachedFiles()
    {
      // With no list loaded there is nothing to save, and the stored key is left as it was.
      if (CachedFiles == null) return;
      GlobalVars.StoreKey(TheKeys.KEYCACHEDFILES, JsonConvert.SerializeObject(CachedFiles));
    }
    public static void GetCachedFiles()
    {
      if (GlobalVars.IsKeyStored(TheKeys.KEYCACHEDFILES))
        CachedFiles = JsonConvert.DeserializeObject<List<string>>(GlobalVars.GetKey(TheKeys.KEYCACHEDFILES));
      else
        CachedFiles = new List<string>();
    }
    /// <summary>
    /// Uses a linear scan so the same path is never listed twice.
    /// </summary>
    static void AddCached(string fileName)
    {
      if (CachedFiles == null)
        CachedFiles = new List<string>();
      foreach (string file in CachedFiles)
      {
        if (file == fileName) return;
      }
      CachedFiles.Add(fileName);
    }
    static bool IsImageCached(string fileName)
    {
      if (CachedFiles == null)
        return false;
      foreach (string file in CachedFiles)
      {
        if (file == fileName) return true;
      }
      return false;
    }
    /// <summary>
    /// A cache hit reads the whole file into memory. On a miss, the bytes are saved and listed, but
    /// the list is not persisted here. If all three downloads fail, the method returns null.
    /// </summary>
    public static async Task<MemoryStream> LoadAsync(string fullPath)
    {
      MemoryStream stream = null;
      string fileName = GetLocalFileName( fullPath );
      if (IsImageCached(fileName) && File.Exists(fileName))
      {
        stream = new MemoryStream(File.ReadAllBytes(fileName));
      }
      else
      {
        int numTries = 0;
        while (numTries < 3)
        {
          try
          {
            // A new HttpClient is created on every try, and disposed when the try ends.
            using HttpClient httpClient = new HttpClient();
            byte[] bytes = await httpClient.GetByteArrayAsync(fullPath);

            stream = new MemoryStream(bytes);
            
            SaveToDisk(fileName, bytes);
            AddCached(fileName);

            break;
          }
            catch (Exception ex)
          {
            await Task.Delay(1000);
          }
          numTries++;
        }
      }
      return(stream);
    }
    /// <summary>
    /// Blocking twin of LoadAsync. Waiting on .Result wraps failures in an AggregateException,
    /// which the same catch handles. It returns null when all three tries fail.
    /// </summary>
    public static MemoryStream Load(string fullPath)
    {
      MemoryStream stream = null;
      string fileName = GetLocalFileName(fullPath);
      if (IsImageCached(fileName) && File.Exists(fileName))
      {
        stream = new MemoryStream(File.ReadAllBytes(fileName));
      }
      else
      {
        int numTries = 0;
        while (numTries < 3)
        {
          try
          {
            using HttpClient httpClient = new HttpClient();
            byte[] bytes = httpClient.GetByteArrayAsync(fullPath).Result;

            stream = new MemoryStream(bytes);

            SaveToDisk(fileName, bytes);
            AddCached(fileName);          
            break;
          }
          catch (Exception ex)
          {
            Task.Delay(1000).Wait();
          }
          numTries++;
        }
      }
      return (stream);
    }
    /// <summary>
    /// Errors while deleting are swallowed, so DeleteAll goes on with the remaining files.
    /// </summary>
    static void DeleteFile(string fullPath)
    {
      try
      {
        if (File.Exists(fullPath))
          File.Delete(fullPath);
      }
      catch (Exception ex)
      {
      }
    }
    /// <summary>
    /// Returns the local path when the file is cached, otherwise the original URL unchanged.
    /// </summary>
    public static string GetFileLocalIfNotRemote(string fullPath)
    {
      string fileName = GetLocalFileName(fullPath);
      if (IsImageCached(fileName) && File.Exists(fileName))
        return fileName;
      return fullPath;
    }
    public static bool IsCached(string fullPath)
    {
      string fileName = GetLocalFileName(fullPath);
      if (IsImageCached(fileName) && File.Exists(fileName))
        return true;
      return false;
    }
    static string GetLocalFileName(string fullPath)
    {
      string fileName = null;
      int pos = fullPath.LastIndexOf('/');
      if (pos > 0) fileName = fullPath.Substring(pos + 1);
      if (GlobalVars.Hotel != null)
        fileName = GlobalVars.Hotel.IDHotel.ToString() + "_" + fileName;

      return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData),
          fileName);
    }
    /// <summary>
    /// Returns the local path even when every download failed, so the caller may get a path that
    /// does not exist.
    /// </summary>
    public static async Task<string> LoadToFileAsync(string fullPath)
    {
      string fileName = GetLocalFileName(fullPath);
      if (!IsImageCached(fileName) || !File.Exists(fileName))
      {
        int numTries = 0;
        while (numTries < 3)
        {
          try
          {
            using HttpClient httpClient = new HttpClient();
            byte[] bytes = await httpClient.GetByteArrayAsync(fullPath);
            SaveToDisk(fileName, bytes);
            AddCached(fileName);

            break;
          }
          catch (Exception ex)
          {
            await Task.Delay(1000);
          }
          numTries++;
        }
      }
      return fileName;
    }
    static bool SaveToDisk(string fileName, byte[] bytes)
    {
      try
      {
        // The old copy is removed first. A failure then returns false without throwing, and
        // callers that ignore the result still list the file.
        if (File.Exists(fileName)) File.Delete(fileName);
        File.WriteAllBytes(fileName, bytes);
        return true;
      }
      catch (Exception ex)
      {
      }
      return false;
    }
    /// <summary>
    /// Assumes GlobalVars.Hotel is set and that fullPath starts with Hotel.PathStorage plus one
    /// separator character, which Substring strips to get the blob name.
    /// </summary>
    public static async Task<string> GetFileIfNewer(string fullPath)
    {
      string fileName = GetLocalFileName(fullPath);
      if (IsImageCached(fileName) && File.Exists(fileName))
      {
        // get UTC
        DateTime fileUTC = File.GetLastWriteTimeUtc(fileName);
        // get version from Internet
        string remoteFile = fullPath.Substring( GlobalVars.Hotel.PathStorage.Length + 1);
        try
        {
          DateTimeOffset? dtFile = await AzureStorage.GetFileDateTimeAsync(GlobalVars.Hotel.ContainerName, remoteFile);
          // The local copy is kept only when the blob date is known and not later than the local
          // write time. Example: a blob at 10:05 UTC and a file written at 10:00 UTC leads to a
          // new download. An unknown date or an error in the check also leads to a download.
          if (dtFile.HasValue && dtFile.Value <= fileUTC)
            return fileName;
        }
        catch (Exception ex)
        { // proceso silencioso habitual
          System.Console.WriteLine("GetFileIfNewer: "+ex.Message);
        }
      }
      byte[] bytes = null;
      int numTries = 0;
      while (numTries < 3)
      {
        try
        {
          using HttpClient httpClient = new HttpClient();
          bytes = await httpClient.GetByteArrayAsync(fullPath);
          break;
        }
        catch (Exception ex)
        {
          await Task.Delay(1000);
        }
        numTries++;
      }
      // On success the list is saved at once. If every try failed, or the write failed, the caller
      // gets the remote URL back instead of a local path.
      if (bytes != null && SaveToDisk(fileName, bytes))
      {
        AddCached(fileName);
        StoreCachedFiles();
        return fileName;
      }

      return fullPath;
    }
  }
}
