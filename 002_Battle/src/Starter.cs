/*
 * Prepares the game's local resource folder on an Android device and then lets the player start.
 * On the first run, when no local files.txt exists, it unpacks a bundle archive embedded in the
 * installed package. It then downloads a remote file list, compares it with the local list,
 * fetches each missing or changed file as a zip and unpacks it into the write folder. Coroutines
 * pass control along a fixed chain: Awake, the optional Unzip, GetRemoteFilelist, StartWWW, then
 * DeployWWW. OnGUI reads the shared progress fields each frame and shows the Start button once
 * _canStart is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using UnityEngine;

using Sdk;
using Ionic.Zip;

public class Starter : MonoBehaviour
{
    /// <summary>
    /// The Java helper's result is treated as megabytes everywhere it is used, since callers
    /// compare it with byte counts divided by 1024 twice.
    /// </summary>
    private int GetDiskFreespace()
    {
        AndroidJavaClass du = new AndroidJavaClass("com.seldavan.sdk.DiskUtils");
        int free;
        free = du.CallStatic<int>("freeSpace", true);
        return free;
    }

    /// <summary>
    /// OnGUI maps each value other than kNoError to its own on-screen message; any nonzero value
    /// stops the progress display.
    /// </summary>
    private enum ErrorCode
    {
        kNoError,
        kNetErrorGetRemoteFilelist,
        kNetErrorDownload,
        kErrorNotEnoughSpace,
    }

    private const string kRemotePath = "http://203.0.113.29:8803/game_user/download/android/";

    private string kAppDataPath;
    private string kWritePath;

    private ErrorCode _error = ErrorCode.kNoError;
    private string _remoteVersion = string.Empty;
    private string _info = string.Empty;

    /// <summary>
    /// Set only after the download step finishes or finds nothing to fetch; it is what makes OnGUI
    /// draw the Start button.
    /// </summary>
    private bool _canStart = false;

    #region Downloading controls
    /// <summary>
    /// Progress state written by the Unzip and DeployWWW coroutines and read by OnGUI each frame.
    /// </summary>
    private DateTime _timeStart;
    private double _timeElapsed;
    private double _dlSpeed;
    private int _sizeTotal;
    private int _sizeDownloaded;
    private double _unzipSpeed;
    private int _sizeUnzipped;
    private int _dlTryCount;
    private string[] _remoteFiles;
    private string[] _dlFiles;
    private string[] _deplist;
    /// <summary>
    /// Count of files still to process, shown as "files left"; each stage resets it before it
    /// starts counting down.
    /// </summary>
    private int _copied = 9999;
    #endregion

    /// <summary>
    /// Native routine that turns the raw bytes of one archive entry into a file at outFile; Unzip
    /// uses it for every entry that is not .txt or .dat.
    /// </summary>
    [DllImport("libextra", EntryPoint = "extract")]
    private static extern bool extract(byte[] bits, int len, string outFile);

    private void Awake()
    {
        // Any return before the coroutines start leaves _error set, so OnGUI shows only the error
        // message and nothing else runs.
        int n = GetDiskFreespace();
        if (n < 5)
        {
            _error = ErrorCode.kErrorNotEnoughSpace;
            return;
        }
        GameSet.CreateResPath();
        kWritePath = Tools.GetResPath();
        kAppDataPath = Application.dataPath;
		Tools.EnsureFolders(kWritePath);
		_error = ErrorCode.kNoError;
        // test if we must unzip the bootstrap apk
        if ( ! System.IO.File.Exists(kWritePath+"files.txt") )
        {
            // Checks space before unpacking; the figure from CalcSpace2Unzip is in bytes, so it is
            // turned into megabytes to match n.
            int szb = CalcSpace2Unzip() / 1024/1024;
            if (n<szb)
            {
                _error = ErrorCode.kErrorNotEnoughSpace;
                return;
            }
            // PrepareZips returns null when the package holds no embedded archive; in that case
            // the remote list is fetched directly.
            string zippedBundles = PrepareZips();
            if ( ! string.IsNullOrEmpty(zippedBundles) )
            {
                _timeStart = System.DateTime.Now;
                _timeElapsed = 0;
                StartCoroutine("Unzip", zippedBundles);
            }
            else
            {
                StartCoroutine("GetRemoteFilelist");
            }
        }
        else
        {
            StartCoroutine("GetRemoteFilelist");
        }
    }

    /// <summary>
    /// Runs after GetRemoteFilelist has filled _remoteFiles, _deplist and _remoteVersion;
    /// GenerateFilelist needs all of them.
    /// </summary>
    private void StartWWW()
    {
        _dlFiles = GenerateFilelist();
        _copied = 0;
        if ( null != _dlFiles && _dlFiles.Length>0 )
        {
            int n = GetDiskFreespace();
            int szb;
            szb = CalculteTotalSizeUnpacked(_dlFiles, 0) / 1024 / 1024;
            // Adds half again, rounded down: 201 MB unpacked gives 201 + 100 = 301 MB required.
            szb += szb / 2;   // need extra space so the new extracted bundles will not overwrite the old ones
            if (n < szb)
            {
                _error = ErrorCode.kErrorNotEnoughSpace;
            }
            else
            {
                _dlTryCount = 0;
                _timeElapsed = 0;
                _sizeDownloaded = 0;
                // The total sums the packed sizes listed for each file, so the progress bar
                // measures download bytes, not unpacked bytes.
                _sizeTotal = CalculteTotalSizePacked(_dlFiles);
                _timeStart = DateTime.Now;
                StartCoroutine("DeployWWW");
            }
        }
        else
        {
            // An empty list means every remote file already matches the local list, so the player
            // can start at once.
            _canStart = true;
        }
    }

    private void OnGUI()
    {
        if (_error != ErrorCode.kNoError)
        {
            string em = "未知错误";
            if (_error == ErrorCode.kNetErrorGetRemoteFilelist)
            {
                em = "网络连接错误(1)";
            }
            else if (_error == ErrorCode.kNetErrorDownload)
            {
                em = "网络连接错误(2)";
            }
            else if (_error == ErrorCode.kErrorNotEnoughSpace)
            {
                em = "磁盘空间不足";
            }

            GUI.Label(new Rect(50, 100, 1024, 30), em);
        }
        else
        {
            GUI.Label(new Rect(50, 100, 300, 30), "files left = " + _copied);
            GUI.Label(new Rect(50, 140, 300, 30), string.Format("time = {0:0.0}s", _timeElapsed));
            // The download line takes priority; _unzipSpeed is reset to 0 when unzipping ends, so
            // only one progress line shows at a time.
            if (_dlSpeed > 0)
            {
                double szt = _sizeTotal / 1024.0 / 1024.0;
                double szd = _sizeDownloaded / 1024.0 / 1024.0;
                double dls = _dlSpeed / 1024.0 / 1024.0;
                GUI.Label(new Rect(50, 230, 800, 30),
                          string.Format("Download : totSize={0:0.00}MB, downloaded={1:0.00}MB, speed={2:0.00}MB/S, timeLeft={3:0.0}s",
                          szt, szd, dls, (_sizeTotal - _sizeDownloaded) / _dlSpeed)
                          );
            }
            else if (_unzipSpeed > 0)
            {
                double szt = _sizeTotal / 1024.0 / 1024.0;
                double szu = _sizeUnzipped / 1024.0 / 1024.0;
                double uzs  = _unzipSpeed / 1024.0 / 1024.0;
                GUI.Label(new Rect(50, 180, 800, 30),
                          string.Format("Unzip : totSize={0:0.00}MB, unzipped={1:0.00}MB, speed={2:0.00}MB/S, timeLeft={3:0.0}s",
                          szt, szu, uzs, (_sizeTotal - _sizeUnzipped) / _unzipSpeed)
                );
            }
            GUI.Label(new Rect(50, 280, 700, 700), _info);
            if (_canStart)
            {
                if (GUI.Button(new Rect(500, 340, 200, 50), "Start"))
                {
                    // The first press loads the bundles; the Login level loads only on a later
                    // press, once MGRBundles reports it is ready.
                    if (false == MGRBundles.inited)
                    {
                        StartCoroutine("InitBundles");
                    }
                    else
                    {
                        Application.LoadLevel("Login");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Extracts the embedded archive to disk only to read its files.txt, then deletes it. It
    /// returns twice the sum of the listed sizes: one share for the copied archive and one for the
    /// unpacked bundles.
    /// </summary>
    private int CalcSpace2Unzip()
    {
        string[] flst = null; // file list extracted from files.txt by unzip library
        using (ZipFile zf = ZipFile.Read(kAppDataPath))
        {
            // check if bootstrap.zip exists in resources
            if (zf.ContainsEntry("res/raw/bundles.zip"))
            {
                ZipEntry entry = zf["res/raw/bundles.zip"];
                entry.FileName = "~bundles.zip";
                entry.Extract(kWritePath, ExtractExistingFileAction.OverwriteSilently);
                string zbf = string.Format("{0}~bundles.zip", kWritePath);
                using (ZipFile bzf = ZipFile.Read(zbf))
                {
                    using (var ms = new System.IO.MemoryStream())
                    {
                        bzf["files.txt"].Extract(ms);
                        using (var sr = new System.IO.StreamReader(ms))
                        {
                            ms.Position = 0;
                            string fs = sr.ReadToEnd();
                            flst = fs.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                        }
                    }
                }
                System.IO.File.Delete(zbf);
            }
        }
        if (null == flst)
        {
            return 0;
        }
        else
        {
            int zbps, unpc;
            // Index 0 of the list is the version line, so size parsing starts at 1; each later
            // line must end in ":size".
            zbps = CalculteTotalSizeUnpacked(flst, 1);  // file[0] means filelist version(urm, 12345)
            unpc = zbps;    // bundles extracted from bootstrap.bundles are not packed actually
            return zbps + unpc;
        }
    }

    private string PrepareZips()
    {
        string outFolder = kWritePath;
        using (ZipFile zf = ZipFile.Read(kAppDataPath))
        {
            // check if bootstrap.zip exists in resources
            if (zf.ContainsEntry("res/raw/bundles.zip"))
            {
                ZipEntry entry = zf["res/raw/bundles.zip"];
                entry.FileName = "~bundles.zip";
                entry.Extract(outFolder, ExtractExistingFileAction.OverwriteSilently);
                string zbf = outFolder + "~bundles.zip";
                return zbf;
            }
        }
        return null;
    }

    /// <summary>
    /// Runs as a coroutine and yields after each file, so the screen updates while unpacking.
    /// Entries whose names are empty or end in '/' are directories and are only counted off.
    /// </summary>
    private IEnumerator Unzip(string zippedBundles)
    {
        yield return null;    
        using (ZipFile zf = ZipFile.Read(zippedBundles))
        {
            _copied = zf.Count;
            print("file count="+_copied);
            _sizeTotal = 0;
            foreach (ZipEntry entry in zf)
            {
                _sizeTotal += (int)entry.CompressedSize;
            }
            _sizeUnzipped = 0;
            foreach (ZipEntry entry in zf)
            {
                string filepath = entry.FileName;
                if ( filepath.Length <= 0 )
                {
                    _copied --;
                }
                else if ( filepath[filepath.Length - 1] == '/' )
                {
                    _copied --;
                }
                else
                {
                    // Keeps only the part after the last '/', so every file lands flat in
                    // kWritePath whatever folder it had in the archive.
                    int s = filepath.LastIndexOf('/');
                    if ( s>=0 )
                    {
                        filepath = filepath.Substring(s+1);
                    }
                    using ( var memoryStream = new System.IO.MemoryStream() )
                    {
                        entry.Extract(memoryStream);
                        if (filepath.EndsWith(".txt") || filepath.EndsWith(".dat"))
                        {
                            System.IO.File.WriteAllBytes(string.Format("{0}{1}", kWritePath, filepath), memoryStream.ToArray());
                        }
                        else
                        {
                            var bits = memoryStream.ToArray();
                            // Output keeps the base name with .dat in place of the old extension:
                            // "ui/main.bundle" becomes "main.dat" in the write folder.
                            var res = extract(bits, bits.Length, string.Format("{0}{1}.dat", kWritePath, filepath.Substring(0, filepath.LastIndexOf('.'))));
                        }
                    }
                    _copied--;
                    _sizeUnzipped += (int)entry.CompressedSize;
                    _timeElapsed = (DateTime.Now - _timeStart).TotalSeconds;
                    _unzipSpeed = _sizeUnzipped / _timeElapsed;
                    yield return null;
                }
            }
        }
        _unzipSpeed = 0;
        System.IO.File.Delete(zippedBundles);
        // The unpacked files.txt becomes the local list, so the remote comparison that follows
        // only fetches what the archive lacked.
        StartCoroutine("GetRemoteFilelist");
    }

    private string[] ExtractFileList(string sf)
    {
        int i, j;
        // The file list lies between the "<files>" and "</files>" tags; 7 is the length of the
        // opening tag, so the text taken starts right after it.
        i = sf.IndexOf("<files>");
        j = sf.IndexOf("</files>", i);
        string flst = sf.Substring(i + 7, j - i - 7);
        string[] ret = flst.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        return ret;
    }

    private string[] ExtractDepList(string sf)
    {
        int i;
        // Dependency lines are everything after "</files>" (8 characters) to the end of the text.
        i = sf.IndexOf("</files>");
        string flst = sf.Substring(i + 8, sf.Length - i - 8);
        string[] ret = flst.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        return ret;
    }

    private string ExtractFilelistVersion(string sf)
    {
        int i, j;
        i = sf.IndexOf("ver=");
        j = sf.IndexOf('\n');
        return sf.Substring(i, j - i + 1).Trim();
    }

    /// <summary>
    /// Lines without a backtick always pass. For a line such as "p2`name:..." the number between
    /// index 1 and the backtick (2) must not exceed Pn.
    /// </summary>
    private string[] filterListByPn(string[] lst, int Pn)
    {
        List<string> rtn = new List<string>();
        int j;
        for (int i = 0; i < lst.Length; i++)
        {
            string rs = lst[i];
            j = rs.IndexOf('`');
            if (j < 0)
            {
                rtn.Add(rs);
            }
            else
            {
                int pn = int.Parse(rs.Substring(1, j - 1));
                if (pn <= Pn )
                {
                    rtn.Add(rs);
                }
            }
        }
        return rtn.ToArray();
    }

    private IEnumerator GetRemoteFilelist()
    {
        yield return null;

        string url = "http://203.0.113.29:8803/game_user/download/android/files.zip";
        WWW www = new WWW(url);
        yield return www;

        // On failure the chain stops here with an error shown; nothing retries the file list.
        if (null != www.error || www.bytes.Length <= 0)
        {
            www.Dispose();
            _error = ErrorCode.kNetErrorGetRemoteFilelist;
        }
        else
        {
            string fs = string.Empty;
            using (var ms = new System.IO.MemoryStream(www.bytes))
            {
                using (ZipFile zf = ZipFile.Read(ms))
                {
                    using (var oms = new System.IO.MemoryStream())
                    {
                        zf["files.txt"].Extract(oms);
                        oms.Position = 0;
                        using (var sr = new System.IO.StreamReader(oms))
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
            // StartWWW runs through Invoke on a later frame instead of being called from inside
            // this coroutine.
            Invoke("StartWWW", 0.025f);
        }
    }

    /// <summary>
    /// Pn is raised to the largest platform number found in backtick-tagged lines; entries are kept
    /// whole, sizes included.
    /// </summary>
    private HashSet<string> MakeFileTable(string[] filelist, int startIndex, ref int Pn)
    {
        HashSet<string> tbl = new HashSet<string>();
        int n = filelist.Length;
        for (int i = startIndex; i < n; i++)
        {
            string ftp = filelist[i];
            int j = ftp.IndexOf('`');
            if ( j >= 0 )
            {
                Pn = Mathf.Max(Pn, int.Parse(ftp.Substring(1,j-1)));
            }
            tbl.Add(ftp);
        }
        return tbl;
    }

    private string[] GenerateFilelist()
    {
        // Starts at 1, so with no local list or no tagged lines only entries numbered 1 or lower
        // are kept.
        int Pn = 1;  // platform number
        HashSet<string> localFileTable = null;
        if (System.IO.File.Exists(kWritePath + "files.txt"))
        {
            string[] flst = System.IO.File.ReadAllLines(kWritePath+"files.txt");
            string fv = flst[0];    // version=123456
            localFileTable = MakeFileTable(flst, 1, ref Pn);
        }
        _remoteFiles = filterListByPn(_remoteFiles, Pn);
        _deplist = filterListByPn(_deplist, Pn);
        if (null == localFileTable)
        {
            // With no local list every remote entry is downloaded.
            return _remoteFiles;
        }
        List<string> dwnlst = new List<string>();
        int j = _remoteFiles.Length;
        for (int i = 0; i < j; i++)
        {
            string s = _remoteFiles[i];
            // Lines are compared as whole strings, so a changed size field on the same name also
            // causes a download.
            if (!localFileTable.Contains(s))
            {
                dwnlst.Add(s);
            }
        }
        return dwnlst.ToArray();
    }

    /// <summary>
    /// Reads the second-to-last colon field: "a/b:1200:3400" gives 1200.
    /// </summary>
    private int CalculteTotalSizePacked(string[] files)
    {
        int totalSize = 0;
        int n = files.Length;
        for (int i = 0; i < n; i++)
        {
            string f = files[i];
            int k0 = f.LastIndexOf(':');
            int k1 = f.LastIndexOf(':', k0-1);
            string fs = f.Substring(k1+1, k0-k1-1);
            totalSize += int.Parse(fs);
        }
        return totalSize;
    }

    /// <summary>
    /// Reads the last colon field: "a/b:1200:3400" gives 3400.
    /// </summary>
    private int CalculteTotalSizeUnpacked(string[] files, int startIndex)
    {
        int totalSize = 0;
        int n = files.Length;
        for (int i = startIndex; i < n; i++)
        {
            string ft = files[i];
            int k0 = ft.LastIndexOf(':');
            string fs = ft.Substring(k0 + 1);
            totalSize += int.Parse(fs);
        }
        return totalSize;
    }

    private IEnumerator DeployWWW()
    {
        yield return null;

        _copied = _dlFiles.Length;
        List<string> failed = new List<string>();

        int n = _dlFiles.Length;
        for (int i = 0; i < n; i++)
        {
            string s = _dlFiles[i];
            // The name before the first colon becomes the path of "<name>.zip" under kRemotePath.
            string name = s.Substring(0, s.IndexOf(':'));
            string url = string.Format("{0}{1}.zip", kRemotePath, name);
            url = Uri.EscapeUriString(url);
            WWW www = new WWW(url);
            yield return www;

            if (null != www.error || www.bytes.Length <= 0)
            {
                failed.Add(_dlFiles[i]);
                #region PRINT
                if (Sdk.Print.isPrint)
                {
                    if (null != www.error)
                    {
                        Debug.LogError("dl error : " + www.error + ", url=" + url);
                    }
                    else
                    {
                        Debug.LogError("dl error : " + url);
                    }
                }
                #endregion
            }
            else
            {
                var sw = new System.IO.MemoryStream(www.bytes);
                var zp = ZipFile.Read(sw);
                foreach (ZipEntry entry in zp)
                {
                    // Entries whose resolved path would fall outside kWritePath are skipped rather
                    // than written.
                    if (IsInsideFolder(kWritePath, entry.FileName))
                    {
                        entry.Extract(kWritePath, ExtractExistingFileAction.OverwriteSilently);
                    }
                }
                sw.Close();
                _sizeDownloaded += www.bytes.Length;
                _copied --;
            }
            www.Dispose();
            _timeElapsed = (DateTime.Now - _timeStart).TotalSeconds;
            _dlSpeed = _sizeDownloaded / _timeElapsed;
        }
        // Each full pass tries every file in _dlFiles once; only failures carry over. _dlTryCount
        // goes 1, 2, 3 after failing passes, so the third failing pass sets the error.
        if (_copied <= 0)
        {
            UpdateLocalFilelist();
            _canStart = true;
        }
        else
        {
            _dlFiles = failed.ToArray();
            _dlTryCount++;
            if (_dlTryCount >= 3)
            {
                _error = ErrorCode.kNetErrorDownload;
            }
            else
            {
                yield return new WaitForSeconds(5);
                StartCoroutine("DeployWWW");
            }
        }
    }

    /// <summary>
    /// GetFullPath resolves ".." segments, so with root "/data/res/" the entry "../x" becomes
    /// "/data/x" and is rejected. The trailing separator stops "/data/resX" from matching.
    /// </summary>
    private static bool IsInsideFolder(string baseFolder, string entryName)
    {
        string sep = System.IO.Path.DirectorySeparatorChar.ToString();
        string root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
        if (!root.EndsWith(sep))
        {
            root += sep;
        }
        string full = System.IO.Path.GetFullPath(System.IO.Path.Combine(root, entryName));
        return full.StartsWith(root, StringComparison.Ordinal);
    }

    /// <summary>
    /// Writes the version line followed by the full filtered remote list, so the next run treats
    /// every listed file as present.
    /// </summary>
    private void UpdateLocalFilelist()
    {
        string[] ss = new string[_remoteFiles.Length+1];
        ss[0] = _remoteVersion;
        Array.Copy(_remoteFiles, 0, ss, 1, _remoteFiles.Length);
        System.IO.File.WriteAllLines(kWritePath + "files.txt", ss);
    }

    /// <summary>
    /// Loads six fixed bundle files from the write folder, one per frame, and hands them to
    /// MGRBundles only when every load succeeded. The result is appended to _info, which OnGUI
    /// displays.
    /// </summary>
    private IEnumerator InitBundles()
    {
        yield return null;
        string[] bundles = new string[] { "config.dat", "shaders.dat", "materials.dat", "equipicons.dat", "itemicons.dat", "skillicons.dat" };
        AssetBundle[] loaded = new AssetBundle[bundles.Length];
        var cb = new StringBuilder(512);
        var path = kWritePath;
        var cnt = bundles.Length;
        for (int i = 0; i < cnt; i++)
        {
            cb.Length = 0;
            cb.Append(path).Append(bundles[i]);
            var mf = System.IO.File.ReadAllBytes(cb.ToString());
            var req = AssetBundle.CreateFromMemory(mf);
            yield return req;
            loaded[i] = req.assetBundle;
        }
        int lc = 0;
        for (int i = 0; i < cnt; i++)
        {
            if (null != loaded[i])
            {
                lc++;
            }
        }
        if (lc == loaded.Length)
        {
            MGRBundles.Init(path, loaded, _deplist);
        }
        _info += "Bundles " + (MGRBundles.inited ? "OK, Ready to start.\n" : "FAILED\n");
    }
}
