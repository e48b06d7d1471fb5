using SharpAvi;
using SharpAvi.Codecs;
using SharpAvi.Output;
using System;
using System.Drawing;

namespace Screen_Capture.Classes
{
    /// <summary>
    /// What a recording is made of: its file, frame rate, codec and quality, and the region of the
    /// screen it records.
    /// </summary>
    public class RecorderParams
    {
        /// <param name="region">The recorded region in screen pixels.</param>
        /// <param name="scale">Device pixels per screen pixel: the region is multiplied by it.</param>
        public RecorderParams(string fileName, int framesPerSecond, FourCC codec, int quality, Rectangle region, int scale)
        {
            FileName = fileName;
            FramesPerSecond = framesPerSecond;
            Codec = codec;
            Quality = quality;
            Region = new Rectangle(region.X * scale, region.Y * scale, region.Width * scale, region.Height * scale);
        }

        public string FileName { get; }
        public int FramesPerSecond { get; }
        public int Quality { get; }
        public FourCC Codec { get; }
        public Rectangle Region { get; }

        public AviWriter CreateAviWriter()
        {
            return new AviWriter(FileName)
            {
                FramesPerSecond = FramesPerSecond,
                EmitIndex1 = true,
            };
        }

        public IAviVideoStream CreateVideoStream(AviWriter writer)
        {
            if (!Codec.Equals(KnownFourCCs.Codecs.MotionJpeg))
                throw new NotSupportedException($"Codec {Codec} is not supported.");
            return writer.AddMotionJpegVideoStream(Region.Width, Region.Height, Quality);
        }
    }
}
