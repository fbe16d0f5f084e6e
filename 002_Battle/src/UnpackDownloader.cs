/*
 * Runs startup jobs for a caller that implements UnpackDownloadInterface: downloading an installer
 * package, unpacking the bundle archive inside the application package on first run, updating
 * bundles against a remote file list, and loading a fixed set of asset bundles. Setup must run
 * before any job, because every coroutine writes to the labels and bar it finds, and Start must
 * have set the write folder. Each job runs as coroutines started by name and ends by calling one
 * caller method with an ErrorCode. The update path goes CR_GetRemoteFilelist, StartWWW,
 * GenerateFilelist and CR_DeployWWW, which retries failed downloads and finally rewrites the local
 * files.txt that Unpack also checks.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using UnityEngine;

using Ionic.Zip;

public class UnpackDownloader : MonoBehaviour
{
    /// <summary>
    /// Passed to OnApkDownloaded, OnUnpackDone, OnAssetBundlesUpdated or OnBundlesReady; only
    /// kNoError means success.
    /// </summary>
    public enum ErrorCode
    {
        kNoError = 0,
        kNetErrorUpdateApk,
        kNetErrorGetRemoteFilelist,
        kNetErrorDownload,
        kErrorNotEnoughSpace,
        kErrorInitBundles,
    }

    /// <summary>
    /// File names are appended to kWritePath and kRemotePath with no separator in between, so both
    /// paths act as prefixes that end with one.
    /// </summary>
    private string kAppDataPath;
    private string kWritePath;
    private string kRemotePath;
    private int _ServerResVerion;

    /// <summary>
    /// Shared by every progress display: speed is units processed divided by seconds since
    /// _timeStart.
    /// </summary>
    private DateTime _timeStart;
    private double _timeElapsed;
    private double _processingSpeed;

    private long _sizeTotal;
    private long _sizeProcessed;
    
    /// <summary>
    /// Counts down the files still to handle in the current pass; the labels show the total minus
    /// this value.
    /// </summary>
    private int _processed = 9999;
    private int _dlTryCount;
    private string _remoteVersion = string.Empty;
    /// <summary>
    /// _remoteFiles holds colon-separated entry lines from the remote list, and _dlFiles is the
    /// part of them still to download.
    /// </summary>
    private string[] _remoteFiles;
    private string[] _dlFiles;

	/// <summary>
	/// Lines after the closing files tag of the remote list, filtered like the entries and later
	/// handed to MGRBundles.Init.
	/// </summary>
	private string[] _deplist;

    private UILabel _labStatus;
	private UILabel _labUpper;
	private UILabel _labLower;
	private UISprite _progressBar;
    private UnpackDownloadInterface _caller;

    /// <summary>
    /// Called by CR_Unzip for each entry that is neither .txt nor .dat; a false result aborts the
    /// whole unpack.
    /// </summary>
    [DllImport("libextra", EntryPoint="extract")]
    private static extern bool extract(byte[] bits, int len, string outFile);

    /// <summary>
    /// Reads free storage from a static Java method through AndroidJavaClass, so it only works on
    /// Android; Unpack and StartWWW compare their requirements against this number.
    /// </summary>
    private int GetDiskFreespace()
    {
        AndroidJavaClass cls = new AndroidJavaClass("com.seldavan.sdk.DiskUtils");
        int kbs = cls.CallStatic<int>("freeSpace", true); 
        return kbs;
    }

    /// <summary>
    /// Both paths must be set before Unpack or UpdateAssetBundles run, because every job builds
    /// file paths from them.
    /// </summary>
    private void Start()
    {
        kWritePath = Sdk.Tools.GetResPath();
        kAppDataPath = Application.dataPath;

        Sdk.Tools.EnsureFolders(kWritePath);
    }

    /// <summary>
    /// Shows or hides the whole panel through the speed label's parent and resets the bar. The file
    /// and speed labels stay hidden until a coroutine's first progress update turns them back on.
    /// </summary>
    private void ShowProgressBar(bool bShow, string status)
    {
        _labLower.transform.parent.gameObject.SetActive(bShow);
        _progressBar.fillAmount = 0f;
        if (bShow)
        {
            _labLower.gameObject.SetActive(false);
            _labUpper.gameObject.SetActive(false);
            _labStatus.text = status;
        }
    }

    /// <summary>
    /// Converts bytes to mebibytes; for example, 1,572,864 bytes gives 1.5.
    /// </summary>
    private double MB(long bytes)
    {
        return bytes / 1024.0 / 1024.0;
    }

    private double MB(double val)
    {
        return val / 1024.0 / 1024.0;
    }

    /// <summary>
    /// Looks up the four UI children by fixed names, so the root must contain all of them.
    /// </summary>
    public void Setup(UnpackDownloadInterface caller, Transform root)
    {
        _caller = caller;
        _labUpper = root.Find("Lab_File").GetComponent<UILabel>();
        _labLower = root.Find("Lab_Speed").GetComponent<UILabel>();
        _progressBar = root.Find("Spr_Bar").GetComponent<UISprite>();
        _labStatus = root.Find("Lab_Doing").GetComponent<UILabel>();
    }

    /// <summary>
    /// Both paths go into one array because starting a coroutine by name passes only a single
    /// argument.
    /// </summary>
    public void UpdateApk(string apkRemotePath, string apkLocalPath, long apkSize)
    {
        var para = new string[2] { apkRemotePath, apkLocalPath };
        ShowProgressBar(true, "下载安装包 ...");

        _timeStart = DateTime.Now;

        StartCoroutine("CR_DownloadApk", para);
    }

    /// <summary>
    /// Polls the download once per frame to update the labels. An error or an empty body reports
    /// kNetErrorUpdateApk; otherwise the whole body is written to the local path.
    /// </summary>
    IEnumerator CR_DownloadApk(string[] pathes)
    {
        yield return null;

        string url = Uri.EscapeUriString(pathes[0]);
        print("url=" + url);

        WWW www = new WWW(url);
        while (!www.isDone)
        {
            if (!_labUpper.gameObject.activeSelf)
            {
                _labUpper.gameObject.SetActive(true);
                _labLower.gameObject.SetActive(true);
            }

            _timeElapsed = (DateTime.Now - _timeStart).TotalSeconds;
            // For example, 5,242,880 bytes after 2 seconds gives 2,621,440 bytes per second, shown
            // as 2.50 MB, and the remaining bytes divided by that speed give the estimate.
            _processingSpeed = www.bytesDownloaded / _timeElapsed;

            // 共1个文件，用时0.88秒
            _labUpper.text = string.Format("共1个文件，用时{0:0.00}秒", _timeElapsed);
            // 2.5/35.8MB, 20.8KB/秒，预计9.58秒
            _labLower.text = string.Format("{0:0.00}/{1:0.00}MB, {2:0.00}MB/秒，预计{3:0.00}秒",
                MB(www.bytesDownloaded), MB(www.size),
                MB(_processingSpeed), (www.size - www.bytesDownloaded)/_processingSpeed);

            _progressBar.fillAmount = www.progress;
            yield return null;
        }

        if (www.error != null || www.bytes.Length <= 0)
        {
            www.Dispose();
            _caller.OnApkDownloaded(ErrorCode.kNetErrorUpdateApk);
        }
        else
        {
            File.WriteAllBytes(pathes[1], www.bytes);
            _caller.OnApkDownloaded(ErrorCode.kNoError);
        }
    }

    /// <summary>
    /// Checks free space and, on a first run, extracts the bundle archive from the application
    /// package and unzips it in CR_Unzip. Every exit reports through OnUnpackDone.
    /// </summary>
    public void Unpack()
    {
        ShowProgressBar(false, string.Empty);

        int freeKbs = GetDiskFreespace();
        // Stops early when the free-space value is below 5.
        if (freeKbs < 5)
        {
            // 可用存储空间不足5M
            StartCoroutine("CR_OnUnpackDone", ErrorCode.kErrorNotEnoughSpace);
            return;
        }

        // Extraction happens only while no local files.txt exists. CR_Unzip writes one from the
        // archive, and a failed unzip deletes it so that the next call tries again.
        if (!File.Exists(kWritePath + "files.txt"))
        {
            // 首次安装
            int mb_2unzip = (int)(CalcSpace2Unzip() / 1024 / 1024);
            if (freeKbs < mb_2unzip)
            {
                // 可用存储空间不足
                StartCoroutine("CR_OnUnpackDone", ErrorCode.kErrorNotEnoughSpace);
                return;
            }

            // Returns null when the package holds no bundles.zip; the code then falls through and
            // reports success.
            var downloaded = PrepareZips();
            if (!string.IsNullOrEmpty(downloaded))
            {

                // Resets the counters that CR_Unzip uses for its speed and progress figures.
                _timeStart = DateTime.Now;
                _timeElapsed = 0f;
                _sizeProcessed = 0;
                _sizeTotal = 0;
                _processed = 0;

                ShowProgressBar(true, "解压中...");
                StartCoroutine("CR_Unzip", downloaded);
                return;
            }
        }

        StartCoroutine("CR_OnUnpackDone", ErrorCode.kNoError);
    }

    /// <summary>
    /// Waiting one frame makes the callback run after Unpack has returned, never inside that call.
    /// </summary>
    IEnumerator CR_OnUnpackDone(ErrorCode err)
    {
        yield return null;

        _caller.OnUnpackDone(err);
    }

    /// <summary>
    /// Copies bundles.zip out of the package, reads the files.txt inside it, then deletes the copy.
    /// Returns 0 when there is no bundles.zip.
    /// </summary>
    private int CalcSpace2Unzip()
    {
        string[] lines = null;

        string fin = kAppDataPath;
        using (var zf = ZipFile.Read(fin))
        {
            if (zf.ContainsEntry("res/raw/bundles.zip"))
            {
                var ent = zf["res/raw/bundles.zip"];
                // Renaming the entry makes it extract directly into kWritePath as ~bundles.zip
                // instead of under res/raw.
                ent.FileName = "~bundles.zip";
                ent.Extract(kWritePath, ExtractExistingFileAction.OverwriteSilently);
                string subZip = string.Format("{0}~bundles.zip", kWritePath);
                using (var zfInternal = ZipFile.Read(subZip))
                {
                    using (var ms = new MemoryStream())
                    {
                        zfInternal["files.txt"].Extract(ms);
                        using (var sr = new StreamReader(ms))
                        {
                            // Extract left the stream at its end, so it is rewound before the
                            // reader starts.
                            ms.Position = 0;
                            string fs = sr.ReadToEnd();
                            lines = fs.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                        }
                    }
                }
                File.Delete(subZip);
            }
        
        }
        if (null == lines)
        {
            // No zips in the package
            return 0;
        }
        const int kUnpackerEnlarge = 2;
        // Skips the first line of the list and sums the number after the last colon on each other
        // line, then doubles the total.
        int pw = CalculteTotalSizeUnpacked(lines, 1);

        return (int)(pw * kUnpackerEnlarge);
    }

    /// <summary>
    /// Leaves ~bundles.zip in the write folder for CR_Unzip, which deletes it only after a full
    /// success.
    /// </summary>
    private string PrepareZips()
    {
        string subZip;
        string fin = kAppDataPath;
        var zf = ZipFile.Read(fin);
        if (zf.ContainsEntry("res/raw/bundles.zip"))
        {
            var ent = zf["res/raw/bundles.zip"];
            ent.FileName = "~bundles.zip";
            ent.Extract(kWritePath, ExtractExistingFileAction.OverwriteSilently);

            subZip = kWritePath + "~bundles.zip";
            return subZip;
        }

        return null;
    }

    /// <summary>
    /// Unpacks the archive one entry per frame into kWritePath, flattening folders. Progress uses
    /// entry counts for the bar and compressed sizes for the time estimate.
    /// </summary>
    IEnumerator CR_Unzip(string zippedBundles)
    {
        yield return null;

        ZipFile zip_reader = ZipFile.Read(zippedBundles);
        _processed = zip_reader.Count;
        _sizeTotal = 0;
        // The total compressed size is the base for the remaining-time estimate.
        foreach (var ent in zip_reader)
        {
            _sizeTotal += ent.CompressedSize;
        }

        _sizeProcessed = 0;
        foreach (var ent in zip_reader)
        {
            string fn = ent.FileName;
            // Entries with empty names and folder entries still count as processed, so the bar can
            // reach full.
            if (fn.Length <= 0)
            {
                _processed -= 1;
                continue;
            }
            
            if (fn[fn.Length-1] == '/')
            {
                _processed -= 1;
                continue;
            }

            // Keeps only the last path segment: "ui/main.ab" becomes "main.ab".
            int idx = fn.LastIndexOf('/');
            if (idx >= 0)
            {
                fn = fn.Substring(idx + 1);
            }
            using (var ms = new MemoryStream())
            {
                ent.Extract(ms);
                // .txt and .dat entries are written unchanged. Other entries go through the native
                // extract, whose output takes the name with its extension replaced by .dat, so
                // "main.ab" becomes "main.dat".
                if (fn.EndsWith(".txt") || fn.EndsWith(".dat"))
                {
                    File.WriteAllBytes(string.Format("{0}{1}", kWritePath, fn), ms.ToArray());
                }
                else
                {
                    byte[] bits = ms.ToArray();
                    bool ok = extract(bits, bits.Length, string.Format("{0}{1}.dat", kWritePath, fn.Substring(0, fn.LastIndexOf('.')) ));
                    if (!ok)
                    {
                        zip_reader.Dispose();
                        // Removing files.txt makes the next Unpack treat the folder as not yet
                        // unpacked.
                        File.Delete(kWritePath + "files.txt");
                        _caller.OnUnpackDone(ErrorCode.kErrorInitBundles);
                        yield break;
                    }
                }
            }

            _processed--;
            _sizeProcessed += ent.CompressedSize;

            _timeElapsed = (DateTime.Now - _timeStart).TotalSeconds;
            _processingSpeed = _sizeProcessed / _timeElapsed;

            if (!_labUpper.gameObject.activeSelf)
            {
                _labUpper.gameObject.SetActive(true);
                _labLower.gameObject.SetActive(true);
            }
            // 2/19个文件，用时3.20秒
            _labUpper.text = string.Format("{0}/{1}个文件，用时{2:0.00}秒", (zip_reader.Count - _processed), zip_reader.Count, _timeElapsed);
            _labLower.text = string.Format("预计{0:0.00}秒", (_sizeTotal-_sizeProcessed)/_processingSpeed);

            // For example, 19 entries with 17 left gives 2/19, about 0.105.
            float ratio = (float)(zip_reader.Count - _processed) / (float)zip_reader.Count;
            _progressBar.fillAmount = Mathf.Clamp01(ratio);
            yield return null;
        }
        zip_reader.Dispose();
        zip_reader = null;

        // The temporary archive is removed only after every entry succeeded.
        File.Delete(zippedBundles);

        _caller.OnUnpackDone(ErrorCode.kNoError);
    }
    
    /// <summary>
    /// Hides the panel and starts the update chain, whose result comes back through
    /// OnAssetBundlesUpdated.
    /// </summary>
    public void UpdateAssetBundles(string remotePath, int serverResVersion=0)
    {
        ShowProgressBar(false, string.Empty);

        kRemotePath = remotePath;
        _ServerResVerion = serverResVersion;
        StartCoroutine("CR_GetRemoteFilelist");
    }

    /// <summary>
    /// Downloads files.zip from the remote prefix and reads the files.txt inside it in memory. The
    /// list starts with a ver= line, then comes a block of entries in files tags, then dependency
    /// lines.
    /// </summary>
    IEnumerator CR_GetRemoteFilelist()
    {
        yield return null;

        string url = kRemotePath + "files.zip";
        WWW www = new WWW(url);
        // Yielding the request waits until the download finishes.
        yield return www;
        if (www.error != null || www.bytes.Length <= 0)
        {
            www.Dispose();
            _caller.OnAssetBundlesUpdated(ErrorCode.kNetErrorGetRemoteFilelist);
            yield break;
        }

        string fs = string.Empty;
        using (var ms = new MemoryStream(www.bytes))
        {
            using (var zf = ZipFile.Read(ms))
            {
                using (var oms = new MemoryStream())
                {
                    zf["files.txt"].Extract(oms);
                    oms.Position = 0;
                    using (var sr = new StreamReader(oms))
                    {
                        fs = sr.ReadToEnd();
                    }
                }
            }
            
        }
        www.Dispose();

		_deplist = ExtractDepList(fs);

        _remoteFiles = ExtractFileList(fs);
        _remoteVersion = ExtractFilelistVersion(fs);

        // Starts StartWWW after a 0.025 second delay instead of calling it directly.
        Invoke("StartWWW", 0.025f);
    }

    /// <summary>
    /// Works out which entries need downloading. It reports success at once when there are none,
    /// and otherwise checks space and starts CR_DeployWWW.
    /// </summary>
    void StartWWW()
    {
		_dlFiles = GenerateFilelist();
        _processed = 0;
        
		if (null != _dlFiles && _dlFiles.Length > 0)
		{
            int freeKbs = GetDiskFreespace();
            // Sums the number after the last colon and adds half: 40 becomes 60.
            int mb_req = (int)(CalculteTotalSizeUnpacked(_dlFiles, 0) / 1024 / 1024);
            mb_req = mb_req + mb_req/2;
            if (freeKbs < mb_req)
            {
                // 不足storage空间，建议xxMB
                _caller.OnAssetBundlesUpdated(ErrorCode.kErrorNotEnoughSpace);
                return;
            }
            
			_dlTryCount = 0;

			_timeElapsed = 0f;
			_sizeProcessed = 0;
			// The total uses the number between the last two colons, while _sizeProcessed grows by
			// the actual downloaded length.
			_sizeTotal = CalculteTotalSizePacked(_dlFiles);

			_timeStart = DateTime.Now;
            ShowProgressBar(true, "下载中...");
            StartCoroutine("CR_DeployWWW");
		}
		else
        {
            _caller.OnAssetBundlesUpdated(ErrorCode.kNoError);
		}
    }

    /// <summary>
    /// Downloads each remaining entry as a zip, unpacks it into kWritePath, and updates progress. A
    /// failure stops the pass and leads to a retry or an error.
    /// </summary>
    IEnumerator CR_DeployWWW()
    {
        yield return null;

        _processed = _dlFiles.Length;
        for (int i=0; i<_dlFiles.Length; ++i)
        {
            string s = _dlFiles[i];
            
            // An entry "ui/main:2048:1024" fetches kRemotePath + "ui/main.zip" and expects exactly
            // 1024 bytes. Paths cannot contain colons.
            string[] tks = s.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            int sof = int.Parse(tks[2]);

            string url = string.Format("{0}{1}.zip", kRemotePath, tks[0]);
            url = Uri.EscapeUriString(url);
            
            WWW www = new WWW(url);
            yield return www;
            
            // An error or a length mismatch ends the pass before _processed is decremented, so the
            // failed file stays in the remaining set.
            if (null != www.error || www.bytes.Length != sof)
            {
                if (Sdk.Print.isPrint)
                {
                    if (null != www.error)
                    {
                        Debug.LogError(string.Format("dl error : {0}, url={1}, len/sof={2}/{3}", www.error, s, www.bytes.Length, sof));
                    }
                    else
                    {
                        Debug.LogError(string.Format("dl error : {0}, len/sof={1}/{2}", s, www.bytes.Length, sof));
                    }
                }
                www.Dispose();
                break;
            }

            var ms = new MemoryStream(www.bytes);
            var zf = ZipFile.Read(ms);
            foreach (ZipEntry ent in zf)
            {
                // Entries that resolve outside the write folder are skipped.
                if (IsInsideFolder(kWritePath, ent.FileName))
                {
                    ent.Extract(kWritePath, ExtractExistingFileAction.OverwriteSilently);
                }
            }
            ms.Close();

            _sizeProcessed += www.bytes.Length;
            _processed--;
            www.Dispose();

            _timeElapsed = (DateTime.Now - _timeStart).TotalSeconds;
            _processingSpeed = _sizeProcessed / _timeElapsed;
            
            if (!_labUpper.gameObject.activeSelf)
            {
                _labUpper.gameObject.SetActive(true);
                _labLower.gameObject.SetActive(true);
            }
            // 共3个文件，用时0.88秒
            _labUpper.text = string.Format("{0}/{1}个文件，用时{2:0.00}秒", (_dlFiles.Length - _processed), _dlFiles.Length, _timeElapsed);

            // 1.5/35.8MB, 20.8KB/秒，预计9.58秒
            _labLower.text = string.Format("{0:0.00}/{1:0.00}MB, {2:0.00}MB/秒，预计{3:0.00}秒", 
                MB(_sizeProcessed), MB(_sizeTotal), MB(_processingSpeed), (_sizeTotal-_sizeProcessed)/_processingSpeed);

            float ratio = (float)(_dlFiles.Length - _processed) / (float)_dlFiles.Length;
            _progressBar.fillAmount = Mathf.Clamp01(ratio);
        }
        // The local list is rewritten only after every file succeeded, so an interrupted update
        // compares against the old list next time.
        if (_processed <= 0)
        {
            UpdateLocalFilelist();

            _caller.OnAssetBundlesUpdated(ErrorCode.kNoError);
        }
        else
        {
            // _dlTryCount is reset only in StartWWW, so the third failed pass reports
            // kNetErrorDownload.
            _dlTryCount++;
            if (_dlTryCount >= 3)
            {
                _caller.OnAssetBundlesUpdated(ErrorCode.kNetErrorDownload);
            }
            else
            {
                // Drops the files already done: with 10 files and 6 left, cnt is 4, and the new
                // array holds entries 4 to 9. A new pass starts after 5 seconds.
                int cnt = _dlFiles.Length - _processed;
                int left = _dlFiles.Length - cnt;
                if (cnt > 0)
                {
                    string[] temp = new string[left];
                    Array.Copy(_dlFiles, cnt, temp, 0, left);
                    _dlFiles = temp;
                }

                yield return new WaitForSeconds(5f);
                StartCoroutine("CR_DeployWWW");
            }
        }
    }

    /// <summary>
    /// Resolves the entry against the folder and checks that the result stays under it. The
    /// trailing separator stops a sibling folder such as "resX" from matching "res", and an entry
    /// "../x" gives false.
    /// </summary>
    private static bool IsInsideFolder(string folder, string entryName)
    {
        string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
        string sep = Path.DirectorySeparatorChar.ToString();
        if (!baseFull.EndsWith(sep))
        {
            baseFull += sep;
        }
        string target = Path.GetFullPath(Path.Combine(baseFull, entryName));
        return target.StartsWith(baseFull, StringComparison.Ordinal);
    }

    /// <summary>
    /// Returns the lines between "&lt;files&gt;" (7 characters) and "&lt;/files&gt;", skipping
    /// blank ones.
    /// </summary>
    string[] ExtractFileList(string sf)
    {
        int idx_start = sf.IndexOf("<files>");
        int idx_close = sf.IndexOf("</files>", idx_start);
        var str = sf.Substring(idx_start+7, idx_close - idx_start - 7);
        return str.Split(new char[]{ '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// Returns every non-empty line after "&lt;/files&gt;" (8 characters).
    /// </summary>
    string[] ExtractDepList(string sf)
    {
        int idx_start = sf.IndexOf("</files>");
        string str = sf.Substring(idx_start + 8, sf.Length - idx_start - 8);
        return str.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// Takes the text from "ver=" up to and including the first newline, trimmed:
    /// "ver=12\r\n&lt;files&gt;" gives "ver=12".
    /// </summary>
    string ExtractFilelistVersion(string sf)
    {
        int idx_start = sf.IndexOf("ver=");
        int idx_eol = sf.IndexOf('\n');
        var ss = sf.Substring(idx_start, idx_eol - idx_start + 1);
        return ss.Trim();
    }

    /// <summary>
    /// Keeps lines without a backtick, and tagged lines whose number (read from the second
    /// character up to the backtick) is at most Pn. "x3`a:1:2" is kept when Pn is 3 or more.
    /// </summary>
    string[] filterListByPn(string[] lst, int Pn)
    {
        var rst = new List<string>();
        for (int i=0; i<lst.Length; ++i)
        {
            var str = lst[i];
            int idx_c = str.IndexOf('`');
            if (idx_c < 0)
            {
                rst.Add(str);
            }
            else
            {
                int pn = int.Parse(str.Substring(1, idx_c - 1));
                if (pn <= Pn)
                {
                    rst.Add(str);
                }
            }
        }
        
        return rst.ToArray();
    }
    
    /// <summary>
    /// Collects whole lines from startIndex on, and raises Pn to the highest backtick tag it sees.
    /// </summary>
    HashSet<string> MakeFileTable(string[] filelist, int startIndex, ref int Pn)
    {
        HashSet<string> rt = new HashSet<string>();
        int cnt = filelist.Length;
        for (int i = startIndex; i < cnt; ++i)
        {
            var s = filelist[i];
            int idx_slash = s.IndexOf('`');
            if (idx_slash >= 0)
            {
                Pn = Mathf.Max(Pn, int.Parse(s.Substring(1, idx_slash-1)));
            }
            rt.Add(s);
        }
        return rt;
    }

    /// <summary>
    /// If a local filelist exists: the files waiting to download
    ///    otherwise: all remote files
    /// </summary>
    string[] GenerateFilelist()
    {
        // Pn starts at 1 and rises to the highest tag in the local list. Remote entries and
        // dependency lines tagged above it are dropped before the lists are compared.
        const int KPnBase = 1;
        int Pn = KPnBase;
        HashSet<string> localFileTbl = null;

        string localPath = kWritePath;
        if (File.Exists(localPath + "files.txt"))
        {
            var fs = File.ReadAllLines(localPath + "files.txt");
            string loVer = fs[0];

            localFileTbl = MakeFileTable(fs, 1, ref Pn);
        }

        // This overwrites _remoteFiles, so UpdateLocalFilelist later saves the filtered list.
        _remoteFiles = filterListByPn(_remoteFiles, Pn);
		_deplist = filterListByPn(_deplist, Pn);

        if (null == localFileTbl)
        {
            return _remoteFiles;
        }

        var lst_wd = new List<string>();
        for (int i = 0; i < _remoteFiles.Length; ++i)
        {
            var s = _remoteFiles[i];
            // Lines are compared whole, so any change in path or either size makes the entry
            // download again.
            if ( !localFileTbl.Contains(s) )
            {
                lst_wd.Add(s);
            }
        }

        return lst_wd.ToArray();
    }

    /// <summary>
    /// Sums the number between the last two colons: "a/b:1200:800" adds 1200.
    /// </summary>
    int CalculteTotalSizePacked(string[] files)
    {
        int pw = 0;
        int cnt = files.Length;
        for (int i=0; i<cnt; ++i)
        {
            string s = files[i];

            // path:sofUnpacked:sofPacked
            int rf = s.LastIndexOf(':');
            int id = s.LastIndexOf(':', rf-1);
            string sz = s.Substring(id+1, rf-id-1);
            
            pw += int.Parse(sz);
        }

        return pw;
    }

    /// <summary>
    /// Sums the number after the last colon, starting at startIndex: "a/b:1200:800" adds 800.
    /// </summary>
    int CalculteTotalSizeUnpacked(string[] files, int startIndex)
    {
        int pw = 0;
        int cnt = files.Length;
        for (int i = startIndex; i < cnt; ++i)
        {
            string s = files[i];

            // path:sofUnpacked:sofPacked
            string sz = s.Substring(s.LastIndexOf(':') + 1);

            pw += int.Parse(sz);
        }

        return pw;
    }

    /// <summary>
    /// Writes the version line first, then the entries; GenerateFilelist reads this back and skips
    /// index 0.
    /// </summary>
    void UpdateLocalFilelist()
    {
        string[] ss = new string[_remoteFiles.Length+1];
        ss[0] = _remoteVersion;
        Array.Copy(_remoteFiles, 0, ss, 1, _remoteFiles.Length);
        File.WriteAllLines(kWritePath + "files.txt", ss);
    }

    public void InitAssetBundles()
    {
        StartCoroutine("CR_InitAssetBundles");
    }

    /// <summary>
    /// Loads six fixed .dat bundles from kWritePath one after another, waiting for each request in
    /// list order. _deplist is set only by the remote-list step, so it is null unless an update ran
    /// first.
    /// </summary>
    IEnumerator CR_InitAssetBundles()
    {
        yield return null;
        string[] array = new string[]
        {
            "config.dat",
            "shaders.dat",
            "materials.dat",
            "equipicons.dat",
            "itemicons.dat",
            "skillicons.dat",
        };

        AssetBundle[] loadedBundles = new AssetBundle[array.Length];
        StringBuilder sb = new StringBuilder(512);
        string folderOfbundles = kWritePath;
        int numLoads = array.Length;
        for (int i = 0; i < numLoads; ++i)
        {
            sb.Length = 0;
            sb.Append(folderOfbundles).Append(array[i]);
            var mf = System.IO.File.ReadAllBytes(sb.ToString());
            AssetBundleCreateRequest req = AssetBundle.CreateFromMemory(mf);
            
            yield return req;

            loadedBundles[i] = req.assetBundle;
        }

        // verify
        int Cv = 0;
        for (int i = 0; i < numLoads; ++i)
        {
            if (null != loadedBundles[i]) Cv++;
        }
        // Every bundle must load. One null result reports kErrorInitBundles, and MGRBundles.Init
        // is not called.
        if (Cv == loadedBundles.Length)
        {
            MGRBundles.Init(folderOfbundles, loadedBundles, _deplist);

            _caller.OnBundlesReady(ErrorCode.kNoError);
        }
        else
            _caller.OnBundlesReady(ErrorCode.kErrorInitBundles);
    }

}
