using System.Runtime.InteropServices;

namespace Ionic.Zlib
{
    /// <summary>
    /// Aliases share values: None and Level0 are 0, Default and Level6 are 6, and BestCompression
    /// and Level9 are 9. ToString on a shared value may return either name, so compare values, not
    /// names.
    /// </summary>
    public enum CompressionLevel
    {
        None = 0,
        Level0 = 0,
        BestSpeed = 1,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
        Level5 = 5,
        Default = 6,
        Level6 = 6,
        Level7 = 7,
        Level8 = 8,
        BestCompression = 9,
        Level9 = 9,
    }

    /// <summary>
    /// Describes how to flush the current deflate operation.
    /// </summary>
    /// <remarks>
    /// The different FlushType values are useful when using a Deflate in a streaming application.
    /// </remarks>
    public enum FlushType
    {
        /// <summary>No flush at all.</summary>
        None,

        /// <summary>Closes the current block, but doesn't flush it to
        /// the output. Used internally only in hypothetical
        /// scenarios.
        /// </summary>
        Partial,

        /// <summary>
        /// Use this during compression to specify that all pending output should be
        /// flushed to the output buffer and the output should be aligned on a byte
        /// boundary.  You might use this in a streaming communication scenario, so that
        /// the decompressor can get all input data available so far.  When using this
        /// with a ZlibCodec, <c>AvailableBytesIn</c> will be zero after the call if
        /// enough output space has been provided before the call.  Flushing will
        /// degrade compression and so it should be used only when necessary.
        /// </summary>
        Sync,

        /// <summary>
        /// Use this during compression to specify that all output should be flushed, as
        /// with <c>FlushType.Sync</c>, but also, the compression state should be reset
        /// so that decompression can restart from this point if previous compressed
        /// data has been damaged or if random access is desired.  Using
        /// <c>FlushType.Full</c> too often can significantly degrade the compression.
        /// </summary>
        Full,

        /// <summary>Signals the end of the compression/decompression stream.</summary>
        Finish,
    }

    /// <summary>
    /// Default is zero, so an unset strategy means Default.
    /// </summary>
    public enum CompressionStrategy
    {
        /// <summary>
        /// The default strategy is probably the best for normal data.
        /// </summary>
        Default,

        /// <summary>
        /// The <c>Filtered</c> strategy is intended to be used most effectively with
        /// data produced by a filter or predictor.  By this definition, filtered data
        /// consists mostly of small values with a somewhat random distribution.  In
        /// this case, the compression algorithm is tuned to compress them better.  The
        /// effect of <c>Filtered</c> is to force more Huffman coding and less
        /// string matching; it is a half-step between <c>Default</c> and
        /// <c>HuffmanOnly</c>.
        /// </summary>
        Filtered,

        /// <summary>
        /// Using <c>HuffmanOnly</c> will force the compressor to do Huffman encoding only, with no
        /// string matching.
        /// </summary>
        HuffmanOnly,
    }

    /// <summary>
    /// WindowBitsMax of 15 gives a 2^15 = 32768-byte window, and the default uses the maximum.
    /// Non-negative Z_ codes report success or stream state, and negative ones report errors. The
    /// default working buffer of 16384 bytes is 16 times the 1024-byte minimum.
    /// </summary>
    public static class ZlibConstants
    {
        /// <summary>
        /// The maximum number of window bits for the Deflate algorithm.
        /// </summary>
        public const int WindowBitsMax = 15;  // 32K LZ77 window

        /// <summary>
        /// The default number of window bits for the Deflate algorithm.
        /// </summary>
        public const int WindowBitsDefault = WindowBitsMax;

        /// <summary>
        /// indicates everything is A-OK
        /// </summary>
        public const int Z_OK = 0;

        /// <summary>
        /// Indicates that the last operation reached the end of the stream.
        /// </summary>
        public const int Z_STREAM_END = 1;

        /// <summary>
        /// The operation ended in need of a dictionary.
        /// </summary>
        public const int Z_NEED_DICT = 2;

        /// <summary>
        /// There was an error with the stream - not enough data, not open and readable, etc.
        /// </summary>
        public const int Z_STREAM_ERROR = -2;

        /// <summary>
        /// There was an error with the data - not enough data, bad data, etc.
        /// </summary>
        public const int Z_DATA_ERROR = -3;

        /// <summary>
        /// There was an error with the working buffer.
        /// </summary>
        public const int Z_BUF_ERROR = -5;


        /// <summary>
        /// The size of the working buffer used in the ZlibCodec class.  Defaults to 16k.
        /// </summary>
        public const int WorkingBufferSizeDefault = 16384;
        /// <summary>
        /// The minimum size of the working buffer used in the ZlibCodec class.  Currently it is 1024 bytes.
        /// </summary>
        public const int WorkingBufferSizeMin = 1024;
    }

    /// <summary>
    /// Compress is zero, so default(CompressionMode) compresses.
    /// </summary>
    public enum CompressionMode
    {
        Compress = 0,
        Decompress = 1,
    }

    /// <summary>
    /// Values start at 1950, so default(ZlibStreamFlavor), which is zero, matches no member.
    /// </summary>
    internal enum ZlibStreamFlavor { ZLIB = 1950, DEFLATE = 1951, GZIP = 1952 }

    /// <summary>
    /// Store, Fast and Slow take 0, 1 and 2 in declared order, so reordering changes them.
    /// </summary>
    internal enum DeflateFlavor { Store, Fast, Slow }


    /// <summary>
    /// NeedMore is zero and the default, and FinishDone is the final state.
    /// </summary>
    internal enum BlockState
    {
        /// <summary>
        /// need more data
        /// </summary>
        NeedMore,

        /// <summary>
        /// block done
        /// </summary>
        BlockDone,

        /// <summary>
        /// finish started, need only more output at next deflate
        /// </summary>
        FinishStarted,

        /// <summary>
        /// finish done, accept no more input or output
        /// </summary>
        FinishDone,
    }
}
