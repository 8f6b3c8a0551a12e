/*
 * Stores DCFileData objects as DES-encrypted BinaryFormatter streams in the app's internal files
 * directory, found through JNI on Android, and reads defaults from encrypted TextAssets under
 * Resources/data. A static Hashtable caches loaded objects, mostly under userID+path, so readers
 * get the cached instance once loaded and the write methods persist whatever that instance holds.
 * getFileData reads through cache, main file, backup file and bundled asset in that order, while
 * writeCacheFile and saveDataFile write a cached entry back. userID should be set before loading
 * because it picks both cache keys and file names. Plain Base64 and byte-array serialization
 * helpers are included.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using UnityEngine;

public static class DCFileManager {

	/// <summary>
	/// Asks the current Unity activity for getFilesDir().getAbsolutePath() through raw JNI calls;
	/// if any step throws, the exception is logged and the empty string is returned, so a path
	/// built from it becomes "/"+filename.
	/// </summary>
	public static string internalPath { get {
			string ret = string.Empty;

			try { 
			
				IntPtr contextClass = AndroidJNI.FindClass("android/content/ContextWrapper");
				IntPtr getFilesCallId = AndroidJNIHelper.GetMethodID(contextClass, "getFilesDir", "()Ljava/io/File;");

				using (AndroidJavaClass jcPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
					using (AndroidJavaObject joactivity = jcPlayer.GetStatic<AndroidJavaObject>("currentActivity")) {
						IntPtr getFilesResult = AndroidJNI.CallObjectMethod(joactivity.GetRawObject(), getFilesCallId, new jvalue[0]);

						IntPtr fileClass = AndroidJNI.FindClass("java/io/File");
						IntPtr getPathCallId = AndroidJNIHelper.GetMethodID(fileClass, "getAbsolutePath", "()Ljava/lang/String;");

						ret = AndroidJNI.CallStringMethod(getFilesResult, getPathCallId, new jvalue[0]);
                    
						// A null Java string result is replaced by a fixed path literal so callers
						// still get a non-null directory.
						if(ret == null) {
							ret = "/data/data/*** YOUR PACKAGE NAME ***/files";
						}
					}
				}
			}catch(Exception e) {
				Debug.Log(e.ToString());
			}

			return ret;
		} }


	/// <summary>
	/// Holds DCFileData objects keyed by userID+path, or by bare path in writeFileData; callers
	/// receive these same instances, so their changes are what the write methods later save.
	/// Nothing here removes entries.
	/// </summary>
	private static Hashtable fileCache = new Hashtable();

	/// <summary>
	/// Key and IV for every DES encryptor and decryptor in this class; each is eight characters,
	/// the size DES needs, and data written with this pair can only be read back with the same
	/// pair.
	/// </summary>
	private const string passwd1 = "KEY_PLH1";
	private const string passwd2 = "IV__PLH2";

	/// <summary>
	/// Prefix for cache keys and save file names: userID "u1" and path "save" give key "u1save" and
	/// file "u1save.bytes"; empty means no prefix. Changing it makes earlier cache entries
	/// unreachable under the new keys.
	/// </summary>
	public static string userID = string.Empty;
	
	/// <summary>
	/// XML-serializes the object into a string; T must be a type XmlSerializer accepts.
	/// </summary>
	public static string Serialize<T>(T toSerialize) {
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
		StringWriter textWriter = new StringWriter();
		
		xmlSerializer.Serialize(textWriter, toSerialize);
		
		return textWriter.ToString();
	}
	
	
	public static DCFileData readFile(string path) {
		
		DCFileData data = getFileData(path,false);
		return data;
		
	}
	
	/// <summary>
	/// Adds data under the prefixed key only when the key is absent, so an already loaded entry is
	/// never replaced here.
	/// </summary>
	public static void InsertFileDataToCache(string path, DCFileData data)
	{
		string filename;
		
		
		if(!string.IsNullOrEmpty(userID)) {
			filename = userID+path;
		} else {
			filename = path;
		}
		
		if(!fileCache.ContainsKey(filename)) {
			
			fileCache[filename] = data;
		}
	}
	
	/// <summary>
	/// Stamps writeTime on the cached entry, encrypts it to &lt;name&gt;_copy.bytes, then swaps the
	/// copy in as &lt;name&gt;.bytes, so the old main file is replaced only after a complete new
	/// file exists. An uncached path writes nothing, and all exceptions are swallowed.
	/// </summary>
	public static void writeCacheFile(string path, bool loadCheck = false) {
		
		
		string filename;
		if(!string.IsNullOrEmpty(userID)) {
			filename = userID+path;
		} else {
			filename = path;
		}
		
		
		try {
			if(fileCache.ContainsKey(filename)) {
				
				
				(fileCache[filename] as DCFileData).writeTime = DateTime.Now;
				
				EncryptAndSerialize<DCFileData>(internalPath+"/"+filename+"_copy.bytes", (fileCache[filename] as DCFileData) );
				
				
				// With loadCheck the copy is decrypted back; if that throws, correntField is
				// changed and the copy rewritten and re-read once, e.g. "ccc" becomes "cccc",
				// while null, empty or over ten characters resets it to "c". A second failure
				// returns early, leaving the old main file in place.
				if(loadCheck) {
					try {
						DCFileData loads = DecryptAndDeserialize<DCFileData>(internalPath+"/"+filename+"_copy.bytes");
						
					} catch{
						
						try {
							if(string.IsNullOrEmpty((fileCache[filename]as DCFileData).correntField) || (fileCache[filename]as DCFileData).correntField.Length > 10 	) {
								(fileCache[filename]as DCFileData).correntField = "c";
							} else {
								(fileCache[filename]as DCFileData).correntField += "c";
							}
							
							EncryptAndSerialize<DCFileData>(internalPath+"/"+filename+"_copy.bytes", (fileCache[filename] as DCFileData) );
							
							try {
								DCFileData loads = DecryptAndDeserialize<DCFileData>(internalPath+"/"+filename+"_copy.bytes");
								
							}  catch {
								return;	
							}
							
						}  catch {
							return;	
						}
						
						
						
						
					}
				}
				
				// File.Move throws when the destination exists, so the old main file is deleted
				// first.
				if(File.Exists(internalPath+"/"+filename+".bytes")) {
					File.Delete(internalPath+"/"+filename+".bytes");
				}
				File.Move(internalPath+"/"+filename+"_copy.bytes",internalPath+"/"+filename+".bytes");
				
			}

		}catch{

		}
		
		
	}
	
	/// <summary>
	/// Writes the cached entry directly to &lt;name&gt;.bytes, without the copy-and-swap step of
	/// writeCacheFile; uncached paths and exceptions are ignored.
	/// </summary>
	public static void saveDataFile(string path) {
		
		string filename;
		if(!string.IsNullOrEmpty(userID)) {
			filename = userID+path;
		} else {
			filename = path;
		}
		
		
		try {
			if(fileCache.ContainsKey(filename)) {
				
				(fileCache[filename] as DCFileData).writeTime = DateTime.Now;
				
				EncryptAndSerialize<DCFileData>(internalPath+"/"+filename+".bytes", (fileCache[filename] as DCFileData) );

			}
		}catch{
			
		}
		
		
	}
	
	/// <summary>
	/// Writes to the exact path given, with no directory, prefix or extension added, and leaves the
	/// cache alone.
	/// </summary>
	public static void writeDCFileData(string path, DCFileData jbfd) {
		jbfd.writeTime = DateTime.Now;
		EncryptAndSerialize(path, jbfd);
	}
	
	
	/// <summary>
	/// Unlike the prefixed methods, both the file name and the cache key use path as given, without
	/// userID; exceptions reach the caller.
	/// </summary>
	public static void writeFileData(string path, DCFileData jbfd) {
		
		jbfd.writeTime = DateTime.Now;
		EncryptAndSerialize(internalPath+"/"+path+".bytes", jbfd);
		
		fileCache[path] = jbfd;
		
	}
	
	/// <summary>
	/// Reads internalPath/path.bytes with no userID prefix and no cache; logs and returns null when
	/// decryption or deserialization fails.
	/// </summary>
	public static DCFileData readFileData(string path) {
		DCFileData jbfd = null;
		try {
			jbfd = DecryptAndDeserialize<DCFileData>(internalPath+"/"+path + ".bytes");
		} catch{
			Debug.Log("readFileData error : "+internalPath+"/"+path + ".bytes");
		}
		return jbfd;
	}
	
	/// <summary>
	/// Reads the exact file path, bypassing the cache; exceptions reach the caller.
	/// </summary>
	public static DCFileData readDCFileData(string path) {
		return DecryptAndDeserialize<DCFileData>(path);
	}

	public static object readOriginalFileBody(string path) {
		
		DCFileData data = getOriginalFileData(path);
		if(data != null) {
			return data.FileBody;
		}
		return null;
	}

	/// <summary>
	/// Deletes internalPath/path.bytes, without the userID prefix; any error is ignored.
	/// </summary>
	public static void DeleteFileData(string path) {
		
		try {
			File.Delete(internalPath+"/"+path + ".bytes");
		} catch{
		}

	}


	/// <summary>
	/// Loads only the bundled asset Resources/data/&lt;path&gt;, which carries no userID, and
	/// overwrites the cache entry, so later getFileData calls return this asset copy instead of the
	/// saved file. Returns null when the asset is missing or unreadable.
	/// </summary>
	public static DCFileData getOriginalFileData(string path) {
		DCFileData jbfd;
		string filename;
		if(!string.IsNullOrEmpty(userID)) {
			filename = userID+path;
		} else {
			filename = path;
		}
		
		try {
			Debug.Log("load original data/"+path);
			jbfd = DecryptAndDeserializeFromTextAsset<DCFileData>("data/"+path);
			
		}  catch	{
			return null;
		}
		
		if(jbfd == null) {
			return null;
		}
		
		jbfd.readTime = DateTime.Now;
		fileCache[filename] = jbfd;
		return 	jbfd;

	}
	
	
	/// <summary>
	/// Same as getOriginalFileData but without a try block, so decryption or deserialization errors
	/// reach the caller; a missing asset still gives null.
	/// </summary>
	public static DCFileData getFileFromResource(string path) {
		DCFileData jbfd;
		string filename;
		if(!string.IsNullOrEmpty(userID)) {
			filename = userID+path;
		} else {
			filename = path;
		}
		
		jbfd = DecryptAndDeserializeFromTextAsset<DCFileData>("data/"+path);
		
		if(jbfd == null) {
			return null;
		}
		
		jbfd.readTime = DateTime.Now;
		fileCache[filename] = jbfd;
		return 	jbfd;
	}
	
	
	/// <summary>
	/// Resolution order: cached entry, then &lt;name&gt;.bytes, then &lt;name&gt;_backup.bytes,
	/// then the asset data/&lt;path&gt;; each failure moves on to the next. The result gets
	/// readTime and is cached, so disk is read at most once per key until the entry is replaced.
	/// Null when every source fails.
	/// </summary>
	public static DCFileData getFileData(string path, bool successAndBackup = false) {
		
		DCFileData jbfd;
		string filename;
		if(!string.IsNullOrEmpty(userID)) {
			filename = userID+path;
		} else {
			filename = path;
		}
		
		if(fileCache.ContainsKey(filename)) {
			jbfd = fileCache[filename] as DCFileData;
			
		} else {
			try {
				jbfd = DecryptAndDeserialize<DCFileData>(internalPath+"/"+filename+".bytes");
				
				// The backup is refreshed only right after the main file decrypted, so it holds
				// the last readable version.
				if(successAndBackup) {
					EncryptAndSerialize<DCFileData>(internalPath+"/"+filename+"_backup.bytes",jbfd);
					
				}
				
			}  catch	{
				try {
					jbfd = DecryptAndDeserialize<DCFileData>(internalPath+"/"+filename+"_backup.bytes");	
				} catch{
					try {
						jbfd = DecryptAndDeserializeFromTextAsset<DCFileData>("data/"+path);
					}  catch {
						return null;	
					}
				}
				
			}
			
			if(jbfd == null) {
				return null;
			}
			
			
			jbfd.readTime = DateTime.Now;
			fileCache[filename] = jbfd;

		}
		
		return 	jbfd;
	}
	
	
	/// <summary>
	/// Reads only &lt;name&gt;_backup.bytes and, on success, replaces the cache entry with it; null
	/// on any failure.
	/// </summary>
	public static DCFileData getFileDataFromBackup(string path) {
		DCFileData jbfd;
		string filename;
		if(!string.IsNullOrEmpty(userID)) {
			filename = userID+path;
		} else {
			filename = path;
		}
		
		try {
			jbfd = DecryptAndDeserialize<DCFileData>(internalPath+"/"+filename+"_backup.bytes");
				
		}  catch	{
			return null;
		}
			
		if(jbfd == null) {
			return null;
		}
			
			
		jbfd.readTime = DateTime.Now;
		fileCache[filename] = jbfd;
		return 	jbfd;
	}
	
	/// <summary>
	/// Returns FileBody of getFileData's result, or null when no source could be read.
	/// </summary>
	public static object readFileBody(string path, bool successAndBackup = false) {
		DCFileData data = getFileData(path,successAndBackup);
		if(data != null) {
			return data.FileBody;
		}
		return null;
	}
	
	public static object readFileBodyFromRsc(string path) {
		DCFileData data = getFileFromResource(path);
		if(data != null) {
			return data.FileBody;
		}
		return null;
	}
	
	/// <summary>
	/// The cast uses as, so a body of another type gives null rather than an exception; the backup
	/// branch runs only if reading fileBody throws.
	/// </summary>
	public static T readFileBodyT<T>(string path) where T : class {
		
		DCFileData data = getFileData(path);
		if(data != null) {
			try{
				return data.fileBody as T;
			} catch{
				
				data = getFileDataFromBackup(path);
				if(data != null)
				{
					try{
						return data.fileBody as T;
					} catch {
						return null;
					}
				}
			}
		}
		return null;
	}
	
	public static object readFileBodyFromBackup(string path) {
		DCFileData data = getFileDataFromBackup(path);
		if(data != null) {
			return data.FileBody;
		}
		return null;
	}
	
	public static object readDCFileBody(string path) {
		DCFileData data = readDCFileData(path);
		if(data != null) {
			return data.FileBody;
		}
		return null;
		
	}
	
	/// <summary>
	/// Returns the cached entry as DES-encrypted BinaryFormatter bytes, the same format
	/// EncryptAndSerialize writes, after stamping writeTime. Null when the entry is not cached or
	/// serialization fails.
	/// </summary>
	public static byte[] ObjectToByteArray(string path) {
		
		string filename;

		if(!string.IsNullOrEmpty(userID)) {
			filename = userID+path;
		} else {
			filename = path;
		}
		
		try {
			if(fileCache.ContainsKey(filename)) {
				
				
				(fileCache[filename] as DCFileData).writeTime = DateTime.Now;
				
				
				DESCryptoServiceProvider des = new DESCryptoServiceProvider();
				
				using(MemoryStream ms =	new MemoryStream())
				using(CryptoStream cryptoStream = new CryptoStream(ms
				, des.CreateEncryptor(System.Text.Encoding.ASCII.GetBytes (passwd1)
				, System.Text.Encoding.ASCII.GetBytes (passwd2))
				, CryptoStreamMode.Write))
				{
					
					BinaryFormatter serializable = new BinaryFormatter();
					serializable.Serialize(cryptoStream, fileCache[filename] as DCFileData);
					// The final padded block must be flushed before ms.ToArray, or the last bytes
					// would be missing from the result.
					cryptoStream.FlushFinalBlock();
					
					return ms.ToArray();
				}

			}
		}catch{
			
		}

		return null;
		
	}
	
	/// <summary>
	/// Cache lookup only; a Hashtable returns null for a missing key, so anything not yet loaded
	/// gives null.
	/// </summary>
	public static DCFileData GetDCFileData(string path) {
		string filename;

		if(!string.IsNullOrEmpty(userID)) {
			filename = userID+path;
		} else {
			filename = path;
		}
		
		return fileCache[filename] as DCFileData;
		
	}

	/// <summary>
	/// Inverse of ToString&lt;T&gt;: Base64-decodes, then deserializes; throws on bad Base64 or
	/// when the object is not a T.
	/// </summary>
	public static T StringToObject<T>(string str) {
		byte[] data = System.Convert.FromBase64String(str);
		
		using(MemoryStream ms = new MemoryStream(data)) {
			
			BinaryFormatter bf = new BinaryFormatter();
			return (T) bf.Deserialize(ms);
		}
		
	}

	/// <summary>
	/// Inverse of ToByteArray&lt;T&gt;; neither side encrypts.
	/// </summary>
	public static T ByteArrayToObject<T>(byte[] str) {
		using(MemoryStream ms = new MemoryStream(str)) {
			
			BinaryFormatter bf = new BinaryFormatter();
			return (T) bf.Deserialize(ms);
		}
	}
	
	
	public static string ToString<T>(T data)
	{
		using(MemoryStream ms = new MemoryStream()) {
			
			BinaryFormatter bf = new BinaryFormatter();
			bf.Serialize(ms, data);
			return System.Convert.ToBase64String(ms.ToArray());
		}
	}
	
	public static byte[] ToByteArray<T>(T data)
	{
		using(MemoryStream ms = new MemoryStream()) {
			
			BinaryFormatter bf = new BinaryFormatter();
			bf.Serialize(ms, data);
			return ms.ToArray();
		}
	}
	
	/// <summary>
	/// Decrypts and deserializes input, then discards the object, so the call either returns or
	/// throws.
	/// </summary>
	public static void FromString(byte[] input)
	{
		DESCryptoServiceProvider des = new DESCryptoServiceProvider();
		
		
		using(Stream s = new MemoryStream(input))
		using(CryptoStream cryptoStream = new CryptoStream(s
		, des.CreateDecryptor(System.Text.Encoding.UTF8.GetBytes (passwd1)
		, System.Text.Encoding.UTF8.GetBytes (passwd2))
		, CryptoStreamMode.Read))	{
			
			BinaryFormatter deserializable = new BinaryFormatter();
			deserializable.Deserialize(cryptoStream);
		}
		
	}


	/// <summary>
	/// Compares the current data, from getFileData, which may itself fall back to the asset, with
	/// the bundled asset; only a higher asset version, e.g. saved 2 against asset 3, calls
	/// versionControl with the asset. Its errors are ignored and nothing is written to disk here.
	/// </summary>
	public static void versionUpdate(string path) {
		
		
		DCFileData curData = null;
		DCFileData originData = null;
		
		curData = getFileData(path);
		originData = DecryptAndDeserializeFromTextAsset<DCFileData>("data/"+path);
		
		if(curData == null || originData == null) {
			return;
		}
		
		if(curData.version >= originData.version) {
			return;
		}
		try {
			curData.versionControl(originData);
		} catch{

		}
		
	}
	
	/// <summary>
	/// FileMode.Create truncates an existing file; disposing the CryptoStream writes the final
	/// padded block before the FileStream closes.
	/// </summary>
	public static void EncryptAndSerialize<T>(string filename, T obj)
	{
		DESCryptoServiceProvider des = new DESCryptoServiceProvider();
		
		using(FileStream fs = File.Open(filename, FileMode.Create))
		using(CryptoStream cryptoStream = new CryptoStream(fs
		, des.CreateEncryptor(System.Text.Encoding.ASCII.GetBytes (passwd1)
		, System.Text.Encoding.ASCII.GetBytes (passwd2))
		, CryptoStreamMode.Write))
		{
			
			BinaryFormatter serializable = new BinaryFormatter();
			serializable.Serialize(cryptoStream, obj);
		}
	}
	
	/// <summary>
	/// FileMode.Open throws when the file does not exist, and the fallback chains in the getters
	/// rely on that exception.
	/// </summary>
	public static T DecryptAndDeserialize<T>(string filename)
	{
		DESCryptoServiceProvider des = new DESCryptoServiceProvider();
		
		using(FileStream fs = File.Open(filename, FileMode.Open))
		using(CryptoStream cryptoStream = new CryptoStream(fs
		, des.CreateDecryptor(System.Text.Encoding.ASCII.GetBytes (passwd1)
		, System.Text.Encoding.ASCII.GetBytes (passwd2))
		, CryptoStreamMode.Read))
		{
			
			BinaryFormatter deserializable = new BinaryFormatter();
			
			return (T)deserializable.Deserialize(cryptoStream);
		}
	}
	/// <summary>
	/// The Resources.Load path is relative to a Resources folder; a missing asset gives default(T),
	/// null for DCFileData, instead of throwing, so callers test for null as well as catching.
	/// </summary>
	public static T DecryptAndDeserializeFromTextAsset<T>(string filename)
	{
		
		DESCryptoServiceProvider des = new DESCryptoServiceProvider();
		
		TextAsset textAsset = Resources.Load(filename, typeof(TextAsset)) as TextAsset;
		if(textAsset == null) {
			return default(T);
		}
		
		using(Stream s = new MemoryStream(textAsset.bytes))
		using(CryptoStream cryptoStream = new CryptoStream(s
		, des.CreateDecryptor(System.Text.Encoding.UTF8.GetBytes (passwd1)
		, System.Text.Encoding.UTF8.GetBytes (passwd2))
		, CryptoStreamMode.Read))
		{
			
			BinaryFormatter deserializable = new BinaryFormatter();
			
			return (T)deserializable.Deserialize(cryptoStream);
		}
	}
	
}
