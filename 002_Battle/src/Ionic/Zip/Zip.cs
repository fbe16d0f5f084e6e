using System;
using System.Runtime.InteropServices;
using System.IO;
using Ionic.Zlib;

namespace Ionic.Zip
{
	/// <summary>
	/// Default and Never share 0, so ToString on zero may print either name.
	/// </summary>
	public enum Zip64Option {
        /// <summary>
        /// The default behavior, which is "Never".
        /// </summary>
        Default = 0,

        /// <summary>
        /// Never use ZIP64 extensions.
        /// </summary>
        Never = 0,

        /// <summary>
        /// Use ZIP64 extensions when necessary.
        /// </summary>
        AsNecessary = 1,

        /// <summary>
        /// Always use ZIP64 extensions.
        /// </summary>
        Always = 2,
    }
    /// <summary>
    /// Throw is zero, so an unset action throws.
    /// </summary>
    public enum ZipErrorAction {
    	Throw = 0,
        Skip = 1,
        Retry = 2,
        InvokeErrorEvent = 3,
    }
    /// <summary>
    /// Throw is zero, so an unset action throws on an existing file.
    /// </summary>
    public enum ExtractExistingFileAction {
    	Throw = 0,
        OverwriteSilently = 1,
        DoNotOverwrite = 2,
        InvokeExtractProgressEvent = 3,
    }
    /// <summary>
    /// Uses the same numbering as Zip64Option, so a cast between the two keeps the matching member.
    /// </summary>
    public enum ZipOption {
        Default = 0,
    	Never  = 0,
        AsNecessary = 1,
        Always = 2,
    }

    public enum ZipEntrySource {
        None = 0,
        FileSystem = 1,
        Stream = 2,
        ZipFile = 3,
        WriteDelegate = 4,
        JitStream = 5,
        ZipOutputStream = 6,
    }

    /// <summary>
    /// Flags combine, so DOS | Windows | Unix is 7, and None means no timestamp format.
    /// </summary>
    [Flags]
    public enum ZipEntryTimestamp {
        None = 0,
        DOS = 1,
        Windows = 2,
        Unix = 4,
        InfoZip1 = 8,
    }

    internal enum CryptoMode {
        Encrypt,
        Decrypt
    }

    /// <summary>
    /// No member uses 2 or 3, so Enum.IsDefined is false for them.
    /// </summary>
    public enum EncryptionAlgorithm {
        None = 0,
        PkzipWeak = 1,    // Traditional or Classic encryption
        Unsupported = 4
    }

       /// <summary>
       /// These are the zip method codes, with 0 for stored and 8 for deflate.
       /// </summary>
       public enum CompressionMethod {
        None = 0,
        Deflate = 8,
    }
      /// <summary>
      /// AddOnly is zero, so it is the default action.
      /// </summary>
      internal enum AddOrUpdateAction {
        /// <summary>
        /// Adds an entry using the specified filename, but only if an entry does not exisst
        /// that has the given name.  This is the default action taken by the <c>AddFile</c>
        /// method.
        /// </summary>
        /// <remarks>
        /// <para>
        /// When the zipfile is read, either through <c>ZipFile.Read()</c> or
        /// <c>ZipFile.ReadAsync()</c>, and there are two or more entries in the
        /// ZipFile with the same name, then the behavior of this library is
        /// open to interpretation.  On the one hand, the zip specification allows for
        /// multiple entries with the same name.  On the other hand, this library was
        /// written for the windows platform, and on windows, instead of multiple files
        /// with the same name in the same directory, the common practice is to simply
        /// overwrite the existing file. While the library is used on non-windows
        /// platforms, we've decided to retain the same behavior.
        /// </para>
        /// <para>
        /// In our interpretation, the <c>AddOnly</c> action means that the application
        /// wants to always Add the entry, without overwriting any entries that exist in
        /// the <c>ZipFile</c> with the same name.  If you have duplicate entries in your
        /// ZipFile, you should expect this behavior.
        /// </para>
        /// </remarks>
        AddOnly = 0,

        /// <summary>
        /// Adds an entry, overwriting an entry that exists in the ZipFile that has the
        /// same name.  All other attributes are copied from the most recent entry.  In
        /// this
        /// case the action inserts if possible).
        /// </summary>
        AddOrUpdate = 1
    }

    public delegate void CloseDelegate (String entryName, Stream stream);
    public delegate void WriteDelegate (String entryName, Stream stream);
    public delegate Stream OpenDelegate (String entryName);
    /// <summary>
    /// Lets the compression level differ per entry, chosen from its local and in-archive names.
    /// </summary>
    public delegate Ionic.Zlib.CompressionLevel SetCompressionCallback(string localFileName, string fileNameInArchive);
	
}
