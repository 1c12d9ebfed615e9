using System.IO;
using System.Text;
using Evtaria.Telephony.Multimedia;
using Xunit;

namespace BackEnd.Tests.Protocols
{
    public class WaveTests
    {
        [Fact]
        public void ACompressedWaveWithAnOddDataChunkAndAListChunkIsRead()
        {
            // GSM 6.10, 8000 Hz mono: 1625 bytes a second in blocks of 65, which is not rate
            // times channels times bytes; one block of data (odd length, so a pad byte follows),
            // then a LIST chunk.
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(Encoding.ASCII.GetBytes("RIFF"));
            writer.Write(4 + 28 + 8 + 66 + 12);
            writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            writer.Write(20);
            writer.Write((ushort)49);
            writer.Write((ushort)1);
            writer.Write(8000);
            writer.Write(1625);
            writer.Write((ushort)65);
            writer.Write((ushort)0);
            writer.Write((ushort)2);
            writer.Write((ushort)320);
            writer.Write(Encoding.ASCII.GetBytes("data"));
            writer.Write(65);
            writer.Write(new byte[66]);
            writer.Write(Encoding.ASCII.GetBytes("LIST"));
            writer.Write(4);
            writer.Write(Encoding.ASCII.GetBytes("INFO"));

            Wave wave = Wave.Parse(stream.ToArray());

            Assert.Equal(Wave.Formats.GSM610, wave.AudioFormat);
            Assert.Equal(65, wave.AudioData.Length);
            Assert.Equal("INFO", Encoding.ASCII.GetString(wave.AdditionalWaveSections["LIST"]));
        }
    }
}
