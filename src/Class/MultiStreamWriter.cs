/*
 * Copies every byte written through it into two streams, a memory stream and a file stream, so one
 * write call fills an in-memory copy and a file at once. Reading is refused. Length, the Position
 * getter and Seek are answered from the memory stream alone. Setting Position and closing act on
 * both streams, so the wrapper owns both of them and closing it closes both.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace QrDisplayPaymentGateway.Class
{
    public class MultiStreamWriter : Stream
    {
        private readonly Stream _memoryStream;
        private readonly Stream _fileStream;

        /// <summary>
        /// Neither argument is checked, so a null stream fails only when it is first used, with a
        /// NullReferenceException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MultiStreamWriter(Stream memoryStream, Stream fileStream)
        {
            this._memoryStream = memoryStream;
            this._fileStream = fileStream;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Write(byte[] buffer, int offset, int count)
        {
            // The memory stream is written first, so if that write throws, the file stream never
            // receives these bytes.
            _memoryStream.Write(buffer, offset, count);
            _fileStream.Write(buffer, offset, count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Flush()
        {
            // Only the file stream is flushed here; the memory stream is left alone.
            _fileStream.Flush();
        }

        public override long Length
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _memoryStream.Length; }
        }

        public override long Position
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _memoryStream.Position;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _memoryStream.Position = value;
                _fileStream.Position = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Close()
        {
            _memoryStream.Close();
            _fileStream.Close();
        }

        public override bool CanRead
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return false; }
        }

        public override bool CanSeek
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return true; }
        }

        public override bool CanWrite
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return true; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override long Seek(long offset, SeekOrigin origin)
        {
            // Only the memory stream moves, and the new position it reports is returned. The
            // Position setter, by contrast, moves both streams.
            return _memoryStream.Seek(offset, origin);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetLength(long value)
        {
            // The wrapper is write-only, so SetLength and Read throw NotSupportedException, in
            // line with CanRead returning false.
            throw new NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }
    }
}
