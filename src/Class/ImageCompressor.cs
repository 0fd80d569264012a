/*
 * Encodes a 307,200-byte buffer, read as 480 rows of 640 bytes, in two passes.
 * CompressAndSaveImage writes one marker per row: 0xFF when the row equals the row before it,
 * otherwise 0x00 followed by the 640 raw bytes. CompressBinaryFile then reads that marked stream
 * back and replaces each raw row with its run-length form from CompressLineModified. The markers
 * are kept as they are.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Management.Instrumentation;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace QrDisplayPaymentGateway.Class
{
    public class ImageCompressor
    {
        /// <summary>
        /// Reads the whole file and encodes it as the byte-array overload does. A file whose length
        /// is not exactly 640 × 480 = 307,200 bytes is rejected with an exception before any work
        /// is done.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] CompressAndSaveImage(string filePath)
        {
            byte[] uncompressedData = File.ReadAllBytes(filePath);

            if (uncompressedData.Length != 307200)
            {
                throw new Exception("Invalid file was selected.");
            }

            // Compress the uncompressed data
            MemoryStream compressedData = new MemoryStream();
            // prevLine holds the previous row so that identical consecutive rows can be marked. It
            // starts null, so row 0 is always written in full.
            byte[] prevLine = null;
            int same = 0, diff = 0;

            int lineNo = 0;
            while (lineNo < 480)
            {
                byte[] line = new byte[640];
                // Row lineNo starts at offset lineNo * 640; for example, row 2 covers bytes 1280
                // to 1919.
                Array.Copy(uncompressedData, lineNo * 640, line, 0, 640);

                if (prevLine != null && AreArraysEqual(prevLine, line))
                {
                    compressedData.WriteByte(0xFF);
                    same++;
                }
                else
                {
                    compressedData.WriteByte(0x00);
                    compressedData.Write(line, 0, line.Length);
                    diff++;
                }
                prevLine = line;
                lineNo++;
            }
            // The intermediate stream is left positioned at its end, and CompressBinaryFile
            // rewinds it before reading.
            return CompressBinaryFile(compressedData);

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] CompressAndSaveImage(byte[] data)
        {
            if (data.Length != 307200)
            {
                throw new Exception("Invalid file was selected.");
            }

            // Compress the uncompressed data
            MemoryStream compressedData = new MemoryStream();
            byte[] prevLine = null;
            int same = 0, diff = 0;

            int lineNo = 0;
            while (lineNo < 480)
            {
                byte[] line = new byte[640];
                Array.Copy(data, lineNo * 640, line, 0, 640);

                if (prevLine != null && AreArraysEqual(prevLine, line))
                {
                    compressedData.WriteByte(0xFF);
                    same++;
                }
                else
                {
                    compressedData.WriteByte(0x00);
                    compressedData.Write(line, 0, line.Length);
                    diff++;
                }
                prevLine = line;
                lineNo++;
            }
            return CompressBinaryFile(compressedData);

        }


        /// <summary>
        /// Compares byte by byte and stops at the first mismatch; arrays of different length are
        /// unequal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AreArraysEqual(byte[] arr1, byte[] arr2)
        {
            if (arr1.Length != arr2.Length)
            {
                return false;
            }

            for (int i = 0; i < arr1.Length; i++)
            {
                if (arr1[i] != arr2[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs the second pass over a marked stream stored in a file. Each 0x00 is followed by a
        /// raw row, which is written out as 0x00 plus its run-length form. Each 0xFF is copied
        /// through once a raw row has been seen. Any other byte, or a 0xFF before the first raw
        /// row, is dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] CompressBinaryFile(string filePath)
        {
            using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                using (BinaryReader reader = new BinaryReader(fileStream))
                {
                    MemoryStream compressedStream = new MemoryStream();
                    byte[] prevLine = null;
                    while (reader.BaseStream.Position != reader.BaseStream.Length)
                    {
                        byte firstByte = reader.ReadByte();
                        if (firstByte == 0x00)
                        {
                            byte[] line = reader.ReadBytes(640);
                            byte[] compressedData = CompressLineModified(line);
                            compressedStream.WriteByte(0x00);
                            compressedStream.Write(compressedData, 0, compressedData.Length);
                            prevLine = line;
                        }
                        else if (firstByte == 0xFF && prevLine != null)
                        {
                            compressedStream.WriteByte(0xFF);
                        }
                    }
                    return compressedStream.ToArray();
                }
            }
        }

        /// <summary>
        /// Works like the file overload but reads an in-memory marked stream. Disposing the reader
        /// at the end of the using block also disposes that stream.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] CompressBinaryFile(MemoryStream fileStream)
        {
            using (BinaryReader reader = new BinaryReader(fileStream))
            {
                // Rewinds to the start, because the stream passed in from CompressAndSaveImage is
                // still positioned after its last write.
                reader.BaseStream.Position = 0;
                MemoryStream compressedStream = new MemoryStream();
                byte[] prevLine = null;
                while (reader.BaseStream.Position != reader.BaseStream.Length)
                {
                    byte firstByte = reader.ReadByte();
                    if (firstByte == 0x00)
                    {
                        byte[] line = reader.ReadBytes(640);
                        byte[] compressedData = CompressLineModified(line);
                        compressedStream.WriteByte(0x00);
                        compressedStream.Write(compressedData, 0, compressedData.Length);
                        prevLine = line;
                    }
                    else if (firstByte == 0xFF && prevLine != null)
                    {
                        compressedStream.WriteByte(0xFF);
                    }
                }
                return compressedStream.ToArray();
            }
        }


        /// <summary>
        /// Run-length encodes a row as 2-byte units: each run becomes the pair followed by a count
        /// byte from 1 to 255. The row is read two bytes at a time, so its length is expected to be
        /// even, as 640 is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]

        public byte[] CompressLineModified(byte[] lineData)
        {
            MemoryStream compressedData = new MemoryStream();
            int pos = 0;
            while (pos < lineData.Length)
            {
                byte[] currentBytes = new byte[2] { lineData[pos], lineData[pos + 1] };
                int count = 1;
                pos += 2;

                while (pos < lineData.Length && lineData[pos] == currentBytes[0] && lineData[pos + 1] == currentBytes[1])
                {
                    count++;
                    pos += 2;

                    // A count byte cannot hold 256, so a run that reaches 256 pairs is flushed as
                    // 255, and counting resumes at 1 for the pair just read. Example: a 640-byte
                    // row of zeros is 320 pairs, written as 00 00 FF then 00 00 41, since 255 + 65
                    // = 320.
                    if (count == 256)
                    {
                        compressedData.Write(currentBytes, 0, 2);
                        compressedData.WriteByte(0xFF);
                        count = 1;
                    }
                }

                compressedData.Write(currentBytes, 0, 2);
                compressedData.WriteByte((byte)count);
            }

            return compressedData.ToArray();
        }

    }
}
