/*
 * Wraps SharpZipLib to inflate and deflate zlib streams into either a caller-supplied buffer or
 * one shared static scratch buffer of 1 << 22 bytes (4,194,304). The NotSafe methods all write
 * into that one buffer, so concurrent calls overwrite each other, and a later call overwrites an
 * earlier result. The X variants copy the used bytes out into a new array of exact size.
 */
namespace Util
{
    using System;
    using System.IO;
    using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

    using ICSharpCode.SharpZipLib.Zip;

    public class Zip
    {
        public static readonly byte[] dangers_4M = new byte[ 1 << 22 ];

        public static int InflateNotSafe( ZipInputStream zip )
        {
            return Inflate( zip, dangers_4M );
        }

        public static int InflateNotSafe( byte[] src, int offset, int length)
        {
            return Inflate(src, offset, length, dangers_4M);
        }

        /// <summary>
        /// Reads into dst until the inflater reports no more input and returns the number of bytes
        /// produced. If dst fills while input remains, it throws OutOfMemoryException.
        /// </summary>
        public static int Inflate(InflaterInputStream zip, byte[] dst)
        {
            int pos = 0;
            while ( true )
            {
                pos += zip.Read( dst, pos, dst.Length - pos );

                if ( zip.Available <= 0 ) break;

                if ( pos >= dst.Length ) throw new OutOfMemoryException();
            }

            return pos;
        }

        public static int Inflate(byte[] src, int offset, int length, byte[] dst)
        {
            using (var zip = new InflaterInputStream(new MemoryStream(src, offset, length)))
            {
                return Inflate(zip, dst);
            }
        }

        public static int DeflateNotSafe(byte[] src, int offset, int length)
        {
            return Deflate(src, offset, length, dangers_4M);
        }

        /// <summary>
        /// A MemoryStream over an existing array cannot grow, so output larger than dst throws. The
        /// stream position after Finish is the compressed size.
        /// </summary>
        public static int Deflate(byte[] src, int offset, int length, byte[] dst)
        {
            int pos = 0;
            var dstMemoryStream = new MemoryStream(dst);
            // Uses the highest compression level.
            using (var zip = new DeflaterOutputStream(dstMemoryStream, new ICSharpCode.SharpZipLib.Zip.Compression.Deflater(ICSharpCode.SharpZipLib.Zip.Compression.Deflater.BEST_COMPRESSION)))
            {
                zip.Write(src, offset, length);
                zip.Finish();
                pos = (int) dstMemoryStream.Position;
            }
            return pos;
        }

        /// <summary>
        /// Returns a new array holding only the inflated bytes, so the shared buffer can be reused
        /// afterwards.
        /// </summary>
        public static byte[] XInflateNotSafe( InflaterInputStream zip )
        {
            var size = Inflate( zip, dangers_4M );
            var buf = new byte[size];
            System.Buffer.BlockCopy( dangers_4M, 0, buf, 0, size );
            return buf;
        }

        
        public static byte[] XInflateNotSafe(byte[] src, int offset, int length)
        {
            var size = Inflate(src, offset, length, dangers_4M);
            var buf = new byte[size];
            System.Buffer.BlockCopy(dangers_4M, 0, buf, 0, size);
            return buf;
        }

        public static byte[] XDeflateNotSafe(byte[] src, int offset, int length)
        {
            var size = Deflate(src, offset, length, dangers_4M);
            var buf = new byte[size];
            System.Buffer.BlockCopy(dangers_4M, 0, buf, 0, size);
            return buf;
        }
    }
} // Util
