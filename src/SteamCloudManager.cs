/*
 * Moves save data between a local file and a single Steam Cloud file through Steamworks remote
 * storage. SaveToCloud reads the local file fully and uploads it, logging the quota if the write
 * fails. RetrieveCloudData downloads the remote file into a fresh buffer and accepts it only if
 * TestCloudData can replay it as a storage journal from a temporary file. Awake sets that
 * temporary path, so it must run before any retrieval. Read, write and upload failures are logged,
 * and RetrieveCloudData reports failure by returning 0.
 */
using UnityEngine;
using System;
using MelriLor.Core;
using System.IO;

public class SteamCloudManager : Singleton<SteamCloudManager>
{
	
    /// <summary>
    /// Scratch file used to validate downloads; it stays null until Awake sets it under the
    /// persistent data path.
    /// </summary>
    private string TempLocalFile;
    /// <summary>
    /// The one remote file name that every save and load uses, so each save overwrites the previous
    /// cloud copy.
    /// </summary>
    private string RemoteFilePath = "userdata";

    void Awake()
    {
        TempLocalFile = Application.persistentDataPath + "/Shared.storage.temp";
    }

    /// <summary>
    /// Reads the whole file into an array sized from the stream length, looping because one Read
    /// call may return fewer bytes than requested. Returns null if the file cannot be opened; if an
    /// exception comes after the array is allocated, that array is returned as far as it was
    /// filled.
    /// </summary>
    private byte[] ReadBytesFromLocalFile(string localFilePath)
    {
		byte[] bytes = null;
		FileStream stream = null;
        try
        {
            // FileShare.ReadWrite lets this open succeed while other handles have the file open
            // for reading or writing.
            stream = new FileStream(localFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			
            bytes = new byte[stream.Length];
            int bytesToRead = (int)stream.Length;
            int numBytesRead = 0;

            while (bytesToRead > 0)
            {
                int bytesRead = stream.Read(bytes, numBytesRead, bytesToRead);

                // A zero-byte read means the end of the file came early; breaking out stops the
                // loop from spinning.
                if (bytesRead == 0)
                {
                    break;
                }
                numBytesRead += bytesRead;
                bytesToRead -= bytesRead;
            }
        }
        catch (Exception ex)
        {
            Log.Error("SteamCloud: Error reading from local file: "+localFilePath+" - exception: "+ ex.ToString());
        }
		finally
		{
			// Closing in finally releases the handle on both the success path and the exception
			// path.
			if (stream != null)
				stream.Close();
		}
        return bytes;
    }

	/// <summary>
	/// FileMode.Create truncates any existing file, so afterwards it holds exactly the first
	/// bytesToWrite bytes of the array.
	/// </summary>
	public void WriteBytesToLocalFile(string localFilePath, byte[] bytes, int bytesToWrite)
    {
		FileStream stream = null;
        try
        {
            stream = new FileStream(localFilePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
            stream.Write(bytes, 0, bytesToWrite);           
        }
        catch (Exception ex)
        {
            Log.Error("SteamCloud: Error writing to local file: "+localFilePath+" - Exception: "+ ex.ToString());
        }
        finally
        {
			if (stream != null)
                stream.Close();
        }
    }

    public void SaveToCloud(string localFilePath)
    {
        byte[] localFileBytes = ReadBytesFromLocalFile(localFilePath);
		// An unreadable or empty local file is never uploaded, so a failed read cannot replace the
		// cloud copy with nothing.
		if ((localFileBytes == null) || (localFileBytes.Length == 0))
        {
            Log.Error("SteamCloud: Failed to save to cloud. Could not read from local storage.");
			return;
        }

        if (!Steamworks.SteamRemoteStorage.FileWrite(RemoteFilePath, localFileBytes, localFileBytes.Length))
        {
            int availableSpace = -1;
            int totalSpace = -1;
            // Quota figures are fetched only after a failed write, to show in the log whether the
            // file exceeds the available space.
            Steamworks.SteamRemoteStorage.GetQuota(ref totalSpace, ref availableSpace);
            string error = "SteamCloud: Failed to save to Cloud. File size: "+localFileBytes.Length+" - Available space: "+availableSpace+" of "+totalSpace;
            Log.Error(error);
			return;
        }
		
		Log.Info("SteamCloud: Saved " + localFileBytes.Length + " bytes to cloud. Remote file path: " + RemoteFilePath);
    }

	public bool HasCloudFile()
	{
		return Steamworks.SteamRemoteStorage.FileExists(RemoteFilePath);
	}

	/// <summary>
	/// Returns the count of validated bytes downloaded, or 0 if the size lookup, the read or the
	/// validation fails. The out array is set whenever the size lookup succeeds, so callers should
	/// check the return value rather than whether bytes is null.
	/// </summary>
	public int RetrieveCloudData(out byte[] bytes)
    {
		bytes = null;
        int bytesToRead = Steamworks.SteamRemoteStorage.GetFileSize(RemoteFilePath);
		// A zero or negative size is treated as no usable remote file, and bytes is left null.
		if (bytesToRead <= 0)
        {
            Log.Error("SteamCloud: Error getting file size. bytesToRead: "+bytesToRead);
			return 0;
        }

		bytes = new byte[bytesToRead];

        int bytesRead = Steamworks.SteamRemoteStorage.FileRead(RemoteFilePath, bytes, bytes.Length);
        if ( bytesRead <= 0)
        {
            Log.Error("SteamCloud: Error reading cloud user data. bytesRead: "+bytesRead);
			return 0;
        }

		// Downloads are replayed as a journal before the caller sees them, so data that fails to
		// execute is rejected with 0.
		if (!TestCloudData(bytes, bytesRead))
		{
			Log.Error("SteamCloud: Downloaded user data failed validation test.");
			return 0;
		}

		Log.Info("SteamCloud: Retrieved " + bytesRead + " bytes from Steam Cloud. Remote file path: " + RemoteFilePath);
		return bytesRead;
	}
	
    public bool CloudEnabled() 
	{ 
        return Steamworks.SteamRemoteStorage.IsCloudEnabledForApp(); 
    }

	/// <summary>
	/// Writes the first numBytes bytes to the temporary file, opens it as a key-value journal and
	/// returns the result of executing its commands. The temporary file is then deleted, and a
	/// failed delete is only logged.
	/// </summary>
	public bool TestCloudData(byte[] bytes, int numBytes)
	{
		WriteBytesToLocalFile(TempLocalFile, bytes, numBytes);
		bool success = false;
		MelriLor.Core.Storage.Journal journal = MelriLor.Core.Storage.KeyValueStorage.OpenJournal(TempLocalFile);
		// The using block disposes the reader before File.Delete runs.
		using (MelriLor.Core.Storage.Journal.Reader reader = journal.OpenRead())
		{
			success = reader.ExecuteCommands();
		}

		try
		{
			File.Delete(TempLocalFile);		
		}
		catch (Exception ex)
		{
			Log.Error("SteamCloud: Error deleting temporary file: "+TempLocalFile+". Exception: "+ex.ToString());
		}

		return success;
	}

}
