/*
 * Callback interface that gets an UnpackDownloader error code as each of four download and unpack
 * stages ends.
 */
using UnityEngine;

public interface UnpackDownloadInterface

{
	void OnApkDownloaded(UnpackDownloader.ErrorCode err);
	//下载整个包之后并且解压完成后向此发送数据
	void OnUnpackDone(UnpackDownloader.ErrorCode err);
	void OnAssetBundlesUpdated(UnpackDownloader.ErrorCode err);
	void OnBundlesReady(UnpackDownloader.ErrorCode err);
}
