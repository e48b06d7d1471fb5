// Stand-in for the SharpAvi package, which NuGet does not serve here. It holds only the members that
// the recorder and frmRecorder call, and writes a real AVI file: a RIFF header, one Motion JPEG video
// stream whose frames System.Drawing encodes at the given quality, and an idx1 index.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using SharpAvi.Output;

namespace SharpAvi
{
    /// <summary>Four-character code of a codec.</summary>
    public struct FourCC
    {
        private readonly string value;

        public FourCC(string value)
        {
            this.value = value;
        }

        public override string ToString() => value;
    }

    public static class KnownFourCCs
    {
        public static class Codecs
        {
            public static readonly FourCC MotionJpeg = new FourCC("MJPG");
        }
    }
}

namespace SharpAvi.Output
{
    public interface IAviVideoStream
    {
        /// <summary>Writes one frame: 32 bits a pixel, BGR, top row first.</summary>
        void WriteFrame(bool isKeyFrame, byte[] frameData, int startIndex, int count);
    }

    public class AviWriter
    {
        private const int AVIF_HASINDEX = 0x10, AVIIF_KEYFRAME = 0x10;
        private readonly BinaryWriter file;
        private readonly List<KeyValuePair<int, int>> index = new List<KeyValuePair<int, int>>();
        private long moviStart, totalFramesAt, lengthAt, moviSizeAt;

        public AviWriter(string fileName)
        {
            file = new BinaryWriter(new FileStream(fileName, FileMode.Create, FileAccess.Write));
        }

        public decimal FramesPerSecond { get; set; } = 1;

        public bool EmitIndex1 { get; set; }

        /// <summary>Writes the headers of the one video stream; the counts are filled in by Close.</summary>
        internal void BeginVideoStream(FourCC codec, int width, int height)
        {
            Chunk("RIFF", 0); Fourcc("AVI ");
            Chunk("LIST", 192); Fourcc("hdrl");
            Chunk("avih", 56);
            Ints((int)(1000000 / FramesPerSecond), 0, 0, EmitIndex1 ? AVIF_HASINDEX : 0);
            totalFramesAt = file.BaseStream.Position;
            Ints(0, 0, 1, 0, width, height, 0, 0, 0, 0);
            Chunk("LIST", 116); Fourcc("strl");
            Chunk("strh", 56); Fourcc("vids"); Fourcc(codec.ToString());
            Ints(0, 0, 0, 1000, (int)(FramesPerSecond * 1000), 0);
            lengthAt = file.BaseStream.Position;
            Ints(0, 0, -1, 0);
            file.Write((short)0); file.Write((short)0); file.Write((short)width); file.Write((short)height);
            Chunk("strf", 40); Ints(40, width, height);
            file.Write((short)1); file.Write((short)24); Fourcc(codec.ToString());
            Ints(width * height * 3, 0, 0, 0, 0);
            moviSizeAt = file.BaseStream.Position + 4;
            Chunk("LIST", 0);
            moviStart = file.BaseStream.Position;
            Fourcc("movi");
        }

        internal void WriteVideoChunk(byte[] data)
        {
            index.Add(new KeyValuePair<int, int>((int)(file.BaseStream.Position - moviStart), data.Length));
            Chunk("00dc", data.Length);
            file.Write(data);
            if (data.Length % 2 == 1)
                file.Write((byte)0);
        }

        /// <summary>Writes the index and the frame counts, and closes the file.</summary>
        public void Close()
        {
            long moviEnd = file.BaseStream.Position;
            if (EmitIndex1)
            {
                Chunk("idx1", index.Count * 16);
                foreach (KeyValuePair<int, int> frame in index)
                {
                    Fourcc("00dc");
                    Ints(AVIIF_KEYFRAME, frame.Key, frame.Value);
                }
            }
            long end = file.BaseStream.Position;
            Patch(4, (int)(end - 8));
            Patch(moviSizeAt, (int)(moviEnd - moviStart));
            Patch(totalFramesAt, index.Count);
            Patch(lengthAt, index.Count);
            file.Close();
        }

        private void Patch(long position, int value)
        {
            file.Seek((int)position, SeekOrigin.Begin);
            file.Write(value);
        }

        private void Chunk(string id, int size)
        {
            Fourcc(id);
            file.Write(size);
        }

        private void Fourcc(string id) => file.Write(Encoding.ASCII.GetBytes(id));

        private void Ints(params int[] values)
        {
            foreach (int value in values)
                file.Write(value);
        }
    }
}

namespace SharpAvi.Codecs
{
    public static class EncodingStreamFactory
    {
        public static IAviVideoStream AddMotionJpegVideoStream(this AviWriter writer, int width, int height, int quality = 70)
        {
            writer.BeginVideoStream(KnownFourCCs.Codecs.MotionJpeg, width, height);
            return new MotionJpegStream(writer, width, height, quality);
        }

        private class MotionJpegStream : IAviVideoStream
        {
            private readonly AviWriter writer;
            private readonly int width, height;
            private readonly ImageCodecInfo jpeg = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
            private readonly EncoderParameters parameters = new EncoderParameters(1);

            public MotionJpegStream(AviWriter writer, int width, int height, int quality)
            {
                this.writer = writer;
                this.width = width;
                this.height = height;
                parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
            }

            public void WriteFrame(bool isKeyFrame, byte[] frameData, int startIndex, int count)
            {
                GCHandle pinned = GCHandle.Alloc(frameData, GCHandleType.Pinned);
                try
                {
                    using (Bitmap frame = new Bitmap(width, height, width * 4, PixelFormat.Format32bppRgb, pinned.AddrOfPinnedObject() + startIndex))
                    using (MemoryStream encoded = new MemoryStream())
                    {
                        frame.Save(encoded, jpeg, parameters);
                        writer.WriteVideoChunk(encoded.ToArray());
                    }
                }
                finally
                {
                    pinned.Free();
                }
            }
        }
    }
}
